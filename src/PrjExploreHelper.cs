/*
 * Implements two plugin tools: saving a frame template drawing, and a palette for browsing audit
 * marks. The save handler checks the open drawing for exactly one frame block (a definition whose
 * name contains "_GW" and one frame insert) and resets that insert's scale to 1. It checks the
 * size against the standard frame sizes, has the user match the template's attribute tags against
 * the tags expected by GlobalData.FrameDefaultAttMge, then writes a copy into a chosen folder. The
 * audit palette is built once by InitAuditMarkPalette; its Load event runs InitAuditMarkEditDlg
 * and starts the two timers. Both fill the list from FunctionLogic.GetAuditMark and share static
 * fields such as m_AuditMarkEdit, m_DefAuditMarkSelIndex and m_IsPressESC.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.DAO;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.Base;
using MelleRia.Common.Base.Cache;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Enums;
using MelleRia.Common.Base.Tools;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Monitor = System.Threading.Monitor;
using Rectangle = System.Drawing.Rectangle;

// WINFORM关键字冲突
namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 本类使用PrjExploreHelper静态类库的方式，提供插件的全局调用方法
    /// </summary>
    public partial class PrjExploreHelper
    {
        #region 图框制作
        //图框制作需要的方法添加到这个region
        #region
        /// <summary>
        /// 保存按钮单击实现
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void button_SaveFile_click(object sender, EventArgs e)
        {
            // Every step runs inside this try, so any exception from the CAD calls or the dialogs
            // ends the save, and only its message is shown.
            try
            {
                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // MdiActiveDocument is null when no drawing is open, and every later step needs
                // its Database and Editor.
                if (doc == null)   //如果当前未开启任何文档时
                {
                    MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                //检查图框块表记录
                string templateName = string.Empty;
                // duplicateBlkName gathers every matching block name, one per line, for the error
                // text. templateName keeps only the last match and later becomes the output file
                // name.
                string duplicateBlkName = string.Empty;
                int dupBlkNameCount = 0;
                // This transaction only reads and is disposed without Commit, so nothing in the
                // database changes here.
                using (Transaction trans2 = doc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable bt2 = doc.Database.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId btrId in bt2)
                    {
                        BlockTableRecord btr = btrId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        // The frame definition is recognised by the substring "_GW" anywhere in
                        // the block table record name. For example, "A1_GW" counts and later
                        // yields the file name "A1.dwg".
                        if (btr.Name.Contains("_GW"))
                        {
                            templateName = btr.Name;
                            duplicateBlkName += "\r\n" + btr.Name;
                            dupBlkNameCount++;
                        }
                    }
                }
                // Only more than one matching record stops the save here. With no match,
                // templateName stays empty.
                if (dupBlkNameCount > 1)
                {
                    MessageBox.Show("当前图纸内包含多个图框块表记录:" + duplicateBlkName, "信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                int templateCount = 0;
                ObjectId templateId = ObjectId.Null;
                // DXF group code 0 filters on entity type, so "Insert" selects every block
                // reference in the drawing.
                var arr = new TypedValue[] { new TypedValue(0, "Insert") };
                var filter = new SelectionFilter(arr);
                // SelectAll needs no user pick. If no block reference exists, the status is not OK
                // and the handler returns without a message.
                PromptSelectionResult ss = doc.Editor.SelectAll(filter);
                if (ss == null || ss.Status != PromptStatus.OK)
                {
                    return;
                }
                // Each reference that CADBase.IsTemplateEntity accepts is counted, and templateId
                // keeps the last one.
                foreach (ObjectId id in ss.Value.GetObjectIds())
                {
                    if (!CADBase.IsTemplateEntity(id, null))
                    {
                        continue;
                    }
                    templateCount++;
                    templateId = id;
                }
                // A second frame insert makes the target ambiguous, so the save is refused.
                if (templateCount > 1)
                {
                    MessageBox.Show("当前图纸内包含多个图框块!", "信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                string blkName = string.Empty;
                string typeMode = string.Empty;
                // This transaction is committed only if the size check passes or the user chooses
                // to continue. The commit is what keeps the scale reset below.
                using (Transaction transaction3 = doc.Database.TransactionManager.StartTransaction())
                {
                    MelleRia.Cad.Common.TemplateInfo tInfo = new MelleRia.Cad.Common.TemplateInfo();
                    Extents3d templateBlkExt = new Extents3d();
                    BlockReference blk = templateId.GetObject(OpenMode.ForRead) as BlockReference;
                    //获取图框块名
                    blkName = blk.Name;
                    // After this step ScaleFactors.X is always 1.0, so tInfo.scale is 1 and the
                    // division below leaves the extents unchanged. For example, extents from (0,0)
                    // to (841,594) give width 841 and height 594.
                    if (blk.ScaleFactors.X != 1.0)
                    {
                        blk.UpgradeOpen();
                        blk.ScaleFactors = new Scale3d(1.0, 1.0, 1.0);
                    }
                    // GetBlockExt writes the reference's extents into templateBlkExt through the
                    // ref parameter.
                    TemplateInfoManager.GetInstance().GetBlockExt(blk, ref templateBlkExt);
                    tInfo.scale = blk.ScaleFactors.X;
                    tInfo.width = (templateBlkExt.MaxPoint.X - templateBlkExt.MinPoint.X) / tInfo.scale;
                    tInfo.height = (templateBlkExt.MaxPoint.Y - templateBlkExt.MinPoint.Y) / tInfo.scale;
                    // The standard size list is reloaded on every save, before BlockIsFrame
                    // compares tInfo against it. BlockIsFrame receives tInfo by ref.
                    TemplateInfoManager.GetInstance().InitTemplateInfos();
                    //获取比例后验证图框块是否符合要求
                    if (!TemplateInfoManager.GetInstance().BlockIsFrame(ref tInfo))
                    {
                        var tips = $"检测出的比例为1:1情况下当前属性块的宽为{tInfo.width} 高为{tInfo.height} 不符合标准图框尺寸!";
                        var ret = MessageBox.Show(tips + "是否继续？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        // Cancelling returns before Commit, so disposing the transaction drops the
                        // scale reset.
                        if (ret != DialogResult.OK)
                        {
                            return;
                        }
                    }
                    transaction3.Commit();
                }
                // The frame type is the insert's block name up to the first underscore, e.g.
                // "A1_GW" gives "A1". It is compared with the target folder name later.
                typeMode = blkName.Split(new char[] { '_' })[0];
                //标准信息属性数组
                var attOfTemplateArr = new List<String>();
                // This transaction is also read-only and never committed. At this point at most
                // one frame insert exists, so the list holds that insert's attribute tags in
                // order.
                using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in ss.Value.GetObjectIds())
                    {
                        if (!CADBase.IsTemplateEntity(id, null))
                        {
                            continue;
                        }
                        BlockReference template = id.GetObject(OpenMode.ForRead) as BlockReference;
                        foreach (ObjectId sub in template.AttributeCollection)
                        {
                            AttributeReference att = sub.GetObject(OpenMode.ForRead) as AttributeReference;
                            attOfTemplateArr.Add(att.Tag);
                        }
                    }
                }
                // The expected tags are built in a fixed order: standard, barcode, QR code, stamp,
                // sign, cosign. The comparison dialog shows them in this order.
                var attOfConfigArr = new List<String>();
                #region//添加 图框标准要求属性
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Standard)
                {
                    // A count above 1 expands into numbered tags: label "L" with count 3 gives
                    // "L1", "L2", "L3". A count of 1 or less adds the bare label once.
                    if (item.count > 1)
                    {
                        for (var i = 0; i < item.count; i++)
                        {
                            attOfConfigArr.Add(item.label + (i + 1));
                        }
                    }
                    else
                    {
                        attOfConfigArr.Add(item.label);
                    }
                }
                #endregion

                #region//添加 图框 条码个数
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Barcode)
                {
                    // The barcode tags follow the same expansion rule as the standard tags.
                    if (item.count > 1)
                    {
                        for (var i = 0; i < item.count; i++)
                        {
                            attOfConfigArr.Add(item.label + (i + 1));
                        }
                    }
                    else
                    {
                        attOfConfigArr.Add(item.label);
                    }
                }
                #endregion

                #region//添加 图框 二维码个数
                foreach (var item in GlobalData.FrameDefaultAttMge.m_QRcode)
                {
                    // The QR code tags follow the same expansion rule.
                    if (item.count > 1)
                    {
                        for (var i = 0; i < item.count; i++)
                        {
                            attOfConfigArr.Add(item.label + (i + 1));
                        }
                    }
                    else
                    {
                        attOfConfigArr.Add(item.label);
                    }
                }
                #endregion

                #region//添加 图框 图签个数
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Stamp)
                {
                    // The stamp tags follow the same expansion rule.
                    if (item.count > 1)
                    {
                        for (var i = 0; i < item.count; i++)
                        {
                            attOfConfigArr.Add(item.label + (i + 1));
                        }
                    }
                    else
                    {
                        attOfConfigArr.Add(item.label);
                    }
                }
                #endregion

                #region//添加 图框 会签 签名个数
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Sign)
                {
                    // Sign tags are always numbered from 1, even when count is 1, and a count of 0
                    // adds nothing. Each number gets a signature tag, plus optional date and
                    // discipline tags. For example, label "L", count 2 and isNeedDate give "L1签名",
                    // "L1签名日期", "L2签名", "L2签名日期".
                    for (var i = 1; i <= item.count; i++)
                    {
                        var ss1 = item.label + i;
                        attOfConfigArr.Add(ss1 + "签名");
                        if (item.isNeedDate)
                        {
                            attOfConfigArr.Add(ss1 + "签名日期");
                        }
                        if (item.IsNeedMajor)
                        {
                            attOfConfigArr.Add(ss1 + "签名专业");
                        }
                    }
                }
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Cosign)
                {
                    // Cosign entries use exactly the same numbering and suffix scheme as sign
                    // entries.
                    for (var i = 1; i <= item.count; i++)
                    {
                        var ss1 = item.label + i;
                        attOfConfigArr.Add(ss1 + "签名");
                        if (item.isNeedDate)
                        {
                            attOfConfigArr.Add(ss1 + "签名日期");
                        }
                        if (item.IsNeedMajor)
                        {
                            attOfConfigArr.Add(ss1 + "签名专业");
                        }
                    }
                }
                #endregion

                //2021-12-24 保留两边都有的标签
                var targetArrList = new List<string>();
                // attOfConfigArr and targetArrList stay index-aligned. Each expected tag is paired
                // with the same tag if the template has it, or with an empty string if it does
                // not.
                foreach (string item in attOfConfigArr)
                {
                    if (attOfTemplateArr.Contains(item))
                    {
                        targetArrList.Add(item);
                    }
                    else
                    {
                        targetArrList.Add(string.Empty);
                    }
                }
                //读取时有 而定义中没有的属性标签 继续添加
                foreach (string item in attOfTemplateArr)
                {
                    // Template tags that have no expected counterpart are added to both lists,
                    // with an empty string on the expected side, so both lists keep the same
                    // length. A tag that appears twice on the template is added twice.
                    if (!attOfConfigArr.Contains(item))
                    {
                        attOfConfigArr.Add(string.Empty);
                        targetArrList.Add(item);
                    }
                }
                // The dialog gets the two aligned lists. Anything other than OK stops the save
                // before any file is written.
                var contrastDlg = new AttributeContrastDlg(attOfConfigArr, targetArrList);
                if (contrastDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Every "_GW" is removed from the definition name, so "A1_GW" becomes "A1.dwg".
                templateName = templateName.Replace("_GW", "") + ".dwg";
                FolderBrowserDialog openFolder = new FolderBrowserDialog();
                openFolder.Description = "请选择生成的图框的存放位置";
                // The last chosen folder is kept in the static FrameMakingTool.m_TargetFolder and
                // pre-selected the next time.
                openFolder.SelectedPath = FrameMakingTool.m_TargetFolder;
                if (openFolder.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The stored folder is normalised to end in exactly one backslash, so the file
                // name can be appended directly.
                FrameMakingTool.m_TargetFolder = openFolder.SelectedPath.TrimEnd(new char[] { '\\' }) + "\\";
                // The last path segment is the folder name. For example, "C:\Frames\A1\" gives
                // "A1", which is compared with typeMode.
                var folderArr = openFolder.SelectedPath.TrimEnd(new char[] { '\\' }).Split(new char[] { '\\', '/' });
                var folderName = folderArr[folderArr.Length - 1];
                if (typeMode != folderName)
                {
                    var tips = $"填写的图框类型和选择存放的目录名不符!";
                    var ret = MessageBox.Show(tips + "是否继续？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (ret != DialogResult.OK)
                    {
                        return;
                    }
                }
                string path = FrameMakingTool.m_TargetFolder + templateName;
                // The active drawing is first saved over its own file in AC1027 format. This puts
                // the committed scale reset and all other edits on disk before the copy is read
                // back.
                doc.Database.SaveAs(doc.Name, true, DwgVersion.AC1027, doc.Database.SecurityParameters);
                using (Database db = new Database())
                {
                    // The saved file is read into a separate database. CloseInput(true) loads all
                    // of its objects and releases the file before the copy is written.
                    db.ReadDwgFile(doc.Name, FileShare.ReadWrite, true, "");
                    db.CloseInput(true);
                    // The copy is written to the chosen folder in the older AC1021 format. The
                    // open document itself stays as it is.
                    db.SaveAs(path, true, DwgVersion.AC1021, doc.Database.SecurityParameters);
                }
            }
            catch (System.Exception ex)
            {
                // The user sees only the exception message, with no title or icon.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 辅助工具按钮事件集合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void button_Assist_click(object sender, EventArgs e)
        {
            // Each error shows only its message in a plain box, and the CAD session keeps running.
            try
            {
                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                if (doc == null)   //如果当前未开启任何文档时
                {
                    System.Windows.Forms.MessageBox.Show("当前未开启任何文档！", "信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                // Focus goes back to the drawing window so that the queued command runs there
                // rather than in the tool window.
                CADBase.SetFocus(doc.Window.Handle);
                // The sender is compared by reference with the buttons on m_FrameMaking. The
                // trailing space in each string acts as Enter to start the command.
                // SendStringToExecute queues the command, which runs after this handler returns.
                if (sender == m_FrameMaking.bt_Dim)//测量长度
                {
                    // The tests are separate ifs, but a sender is a single button, so at most one
                    // command is queued per click.
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("DIST ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_Explod)
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("EXPLODE ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_Scale)
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("SCALE ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_ModefiyBlkRec)
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("BATTMAN ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_Purge)//清理冗余
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("PURGE ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_Bedit)
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("BEDIT ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_Stretch)//拉伸变形
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("STRETCH ", true, false, true);
                }
                if (sender == m_FrameMaking.bt_Move)//平移
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("MOVE ", true, false, true);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 初始化校审标志浮动窗口
        /// </summary>
        internal static void InitAuditMarkPalette()
        {
            // A visible palette is reused as is. A hidden one is torn down and rebuilt below, so
            // the edit control and all its event wiring are new.
            if (m_AuditMark_paletteset != null)
            {
                if (m_AuditMark_paletteset.Visible)
                {
                    return;
                }
                else
                {
                    if (m_AuditMarkEdit != null)
                    {
                        m_AuditMarkEdit.Dispose();
                        m_AuditMarkEdit = null;
                    }
                    // The hosted control was already disposed, so its page is removed from the
                    // palette set before the set is closed and released.
                    m_AuditMark_paletteset.Remove(0);
                    m_AuditMark_paletteset.Visible = false;
                    m_AuditMark_paletteset.Close();
                    m_AuditMark_paletteset = null;
                }
            }

            // A new palette set is created on every rebuild, and its handlers are attached afresh
            // below.
            m_AuditMark_paletteset = new PaletteSet("校审标志");
            m_AuditMark_paletteset.DockEnabled = DockSides.Right;//设置可停靠位置
            m_AuditMark_paletteset.Visible = true;

            //面板添加校审标志编辑界面
            m_AuditMarkEdit = new AuditMarkEdit();
            #region 校审标志窗体事件添加

            // Load runs InitAuditMarkEditDlg and then starts both timers, so it must be wired
            // before the control is added to the palette.
            m_AuditMarkEdit.Load += new EventHandler(AuditMarkEdit_Load);

            m_AuditMarkEdit.lv_AuditMark.SelectedIndexChanged += new EventHandler(Lv_AuditMark_SelectedIndexChanged);

            m_AuditMarkEdit.lv_AuditMark.DoubleClick += new EventHandler(Lv_AuditMark_DoubleClick);

            m_AuditMarkEdit.bt_Synchro.Click += new EventHandler(button_Synchro_click);
            m_AuditMarkEdit.bt_Del.Click += new EventHandler(button_Del_click);

            m_AuditMarkEdit.bt_Previous.Click += new EventHandler(button_Previous_click);
            m_AuditMarkEdit.bt_Next.Click += new EventHandler(button_Next_click);
            m_AuditMarkEdit.bt_Jump.Click += new EventHandler(button_Jump_click);

            // All five status radio buttons share one handler, which fires for both the button
            // being checked and the button being unchecked.
            m_AuditMarkEdit.rbt_Processed.CheckedChanged += new EventHandler(check_Change_click);
            m_AuditMarkEdit.rbt_NotProcessed.CheckedChanged += new EventHandler(check_Change_click);
            m_AuditMarkEdit.rbt_PartProcessed.CheckedChanged += new EventHandler(check_Change_click);
            m_AuditMarkEdit.rbt_RefuseProcessed.CheckedChanged += new EventHandler(check_Change_click);
            m_AuditMarkEdit.rbt_Dispute.CheckedChanged += new EventHandler(check_Change_click);
            m_AuditMarkEdit.bt_SaveFeedback.Click += new EventHandler(button_SaveFeedback_click);

            m_AuditMarkEdit.rtb_Feedback.KeyDown += new System.Windows.Forms.KeyEventHandler(rtb_Feedback_KeyDown);

            // Neither timer runs until the Load handler starts it.
            m_AuditMarkEdit.Time_GetSel.Tick += new EventHandler(time_AduitMarkEnt_Tick);
            m_AuditMarkEdit.timer_UpdateList.Tick += new EventHandler(time_UpdateList_Tick);

            m_AuditMarkEdit.cbxAuditStep.SelectedIndexChanged += new EventHandler(CbxAuditStep_SelectedIndexChanged);
            #endregion

            //需要添加到设计查看窗体中去的控件可以这样写法
            m_AuditMark_paletteset.Add("校审标志编辑", m_AuditMarkEdit);
            // StateChanged records hide and show in m_AuditMarkPalettesetStateShow.
            m_AuditMark_paletteset.StateChanged += new PaletteSetStateEventHandler(M_AuditMark_paletteset_StateChanged);

            //动态设置界面大小
            double width = (int)ZwSoft.ZwCAD.ApplicationServices.Application.MainWindow.DeviceIndependentSize.Width;
            double height = (int)ZwSoft.ZwCAD.ApplicationServices.Application.MainWindow.DeviceIndependentSize.Height;
            int new_width = (int)(width * 0.3);
            int new_height = (int)(height * 0.5);
            m_AuditMark_paletteset.Size = new System.Drawing.Size(new_width, new_height);
            //设计查看默认设置为右停靠
            m_AuditMark_paletteset.Dock = DockSides.Right;
            m_AuditMark_paletteset.KeepFocus = true;
            // The ESC flag is cleared on each rebuild, so Enter in the feedback box inserts no
            // newline until ESC has been pressed again.
            m_IsPressESC = false;
        }

        /// <summary>
        /// The marks are read again from the active document on every change. "全部" shows all of
        /// them; any other text keeps only the marks whose type description equals it. The previous
        /// selection is not restored.
        /// </summary>
        private static void CbxAuditStep_SelectedIndexChanged(object sender, EventArgs e)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            string selStepText = m_AuditMarkEdit.cbxAuditStep.Text;
            var list = FunctionLogic.GetAuditMark(doc);
            // BeginUpdate and EndUpdate suspend redrawing while the list is cleared and refilled.
            m_AuditMarkEdit.lv_AuditMark.BeginUpdate();
            m_AuditMarkEdit.lv_AuditMark.Items.Clear();
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    if (selStepText == "全部")
                    {
                        ListViewItem lv = new ListViewItem(item.Index);
                        lv.SubItems.Add(item.AuditContent);
                        lv.SubItems.Add(FunctionTools.GetDescription(item.AuditType));
                        lv.SubItems.Add(item.DrawingCode);
                        lv.SubItems.Add(item.DrawingName);
                        lv.SubItems.Add(item.ReviseUserName);
                        // QuestionTime goes through Convert.ToDateTime, so a value it cannot parse
                        // throws, and this handler has no catch.
                        lv.SubItems.Add(Convert.ToDateTime(item.QuestionTime).ToString("yyyy/MM/dd HH:mm"));

                        // Tag holds the mark object itself, so other handlers can read the
                        // selected mark from the list item.
                        lv.Tag = item;

                        m_AuditMarkEdit.lv_AuditMark.Items.Add(lv);
                    }
                    else if (selStepText == FunctionTools.GetDescription(item.AuditType))
                    {
                        ListViewItem lv = new ListViewItem(item.Index);
                        lv.SubItems.Add(item.AuditContent);
                        lv.SubItems.Add(FunctionTools.GetDescription(item.AuditType));
                        lv.SubItems.Add(item.DrawingCode);
                        lv.SubItems.Add(item.DrawingName);
                        lv.SubItems.Add(item.ReviseUserName);
                        lv.SubItems.Add(Convert.ToDateTime(item.QuestionTime).ToString("yyyy/MM/dd HH:mm"));

                        lv.Tag = item;

                        m_AuditMarkEdit.lv_AuditMark.Items.Add(lv);
                    }
                }
            }
            m_AuditMarkEdit.lv_AuditMark.EndUpdate();
        }

        /// <summary>
        /// States other than Hide and Show leave the flag as it was.
        /// </summary>
        private static void M_AuditMark_paletteset_StateChanged(object sender, PaletteSetStateEventArgs e)
        {
            if (e.NewState == StateEventIndex.Hide)
            {
                m_AuditMarkPalettesetStateShow = false;
            }
            if (e.NewState == StateEventIndex.Show)
            {
                m_AuditMarkPalettesetStateShow = true;
            }
        }

        private static void rtb_Feedback_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Key code 27 is ESC. It returns focus to the drawing window and sets m_IsPressESC,
            // which nothing in this handler clears.
            if (e.KeyValue == 27)  //ESC键
            {
                CADBase.SetFocus(ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Window.Handle);
                e.Handled = true;
                m_IsPressESC = true;
            }

            //回车键换行
            if (e.KeyValue == 13 && m_IsPressESC)
            {
                // With text selected, the caret moves to the end of the selection first, so the
                // newline is added after the selected text rather than replacing it.
                if (m_AuditMarkEdit.rtb_Feedback.SelectionLength > 0)
                {
                    m_AuditMarkEdit.rtb_Feedback.SelectionStart = m_AuditMarkEdit.rtb_Feedback.SelectionStart + m_AuditMarkEdit.rtb_Feedback.SelectionLength;
                }
                m_AuditMarkEdit.rtb_Feedback.SelectedText = "\n";
            }
        }

        //校审标志窗体事件添加
        #region 窗体事件

        private static void AuditMarkEdit_Load(object sender, EventArgs e)
        {
            //获取当前打开的图纸，图纸包含图框，责任专业都相同的校审意见
            InitAuditMarkEditDlg();
            // The timers start only after the dialog has been filled, so their first ticks see the
            // loaded list.
            m_AuditMarkEdit.Time_GetSel.Start();
            m_AuditMarkEdit.timer_UpdateList.Start();
        }

        public static void InitAuditMarkEditDlg()
        {
            try
            {
                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

                if (doc != null)
                {
                    // The path of the drawing the dialog was built for is stored in
                    // m_BeforeFilePath.
                    m_BeforeFilePath = doc.Name;
                    //判断文件是否上传成功了
                    bool showSync = false;
                    // Both lookups use the cache keyed by file path. If neither record exists, the
                    // dialog falls back to its disabled default state.
                    var aduitR = MelleRia.Common.Base.Tools.CacheTool.AuditResultGetByFilePath(doc.Name);
                    var drwInfo = MelleRia.Common.Base.Tools.CacheTool.DrawingGetByFilePath(doc.Name);
                    if (aduitR == null && drwInfo == null)
                    {
                        DefaultAuditMarkEditDlg();
                        return;
                    }

                    // A drawing record with no audit result sets showSync, which disables sync,
                    // delete and the content box. The list and navigation buttons stay enabled.
                    if (aduitR == null)
                    {
                        showSync = true;
                    }
                    else
                    {
                        showSync = false;
                    }

                    if (showSync)
                    {
                        m_AuditMarkEdit.bt_Synchro.Enabled = false;
                        m_AuditMarkEdit.bt_Del.Enabled = false;
                        m_AuditMarkEdit.rtb_AuditMarkContent.Enabled = false;
                    }
                    else
                    {
                        m_AuditMarkEdit.bt_Synchro.Enabled = true;
                        m_AuditMarkEdit.bt_Del.Enabled = true;
                        m_AuditMarkEdit.rtb_AuditMarkContent.Enabled = true;
                    }

                    m_AuditMarkEdit.lv_AuditMark.Enabled = true;
                    m_AuditMarkEdit.bt_Jump.Enabled = true;
                    m_AuditMarkEdit.bt_Previous.Enabled = true;
                    m_AuditMarkEdit.bt_Next.Enabled = true;
                    m_AuditMarkEdit.bt_SaveFeedback.Enabled = true;

                    // The filter combo is reset to hold only "全部" at index 0. Setting
                    // SelectedIndex can raise SelectedIndexChanged, whose handler fills the list,
                    // and the list is rebuilt below in any case.
                    m_AuditMarkEdit.cbxAuditStep.Items.Clear();
                    m_AuditMarkEdit.cbxAuditStep.Items.Add("全部");
                    m_AuditMarkEdit.cbxAuditStep.SelectedIndex = 0;

                    var list = FunctionLogic.GetAuditMark(doc);
                    m_AuditMarkEdit.lv_AuditMark.BeginUpdate();
                    m_AuditMarkEdit.lv_AuditMark.Items.Clear();
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Each distinct type description is added to the combo once, in the
                            // order it first appears in the list.
                            string aType = FunctionTools.GetDescription(item.AuditType);
                            if (!m_AuditMarkEdit.cbxAuditStep.Items.Contains(aType))
                            {
                                m_AuditMarkEdit.cbxAuditStep.Items.Add(aType);
                            }
                            ListViewItem lv = new ListViewItem(item.Index);
                            lv.SubItems.Add(item.AuditContent);
                            lv.SubItems.Add(aType);
                            lv.SubItems.Add(item.DrawingCode);
                            lv.SubItems.Add(item.DrawingName);
                            lv.SubItems.Add(item.ReviseUserName);
                            lv.SubItems.Add(Convert.ToDateTime(item.QuestionTime).ToString("yyyy/MM/dd HH:mm"));

                            lv.Tag = item;

                            m_AuditMarkEdit.lv_AuditMark.Items.Add(lv);
                        }
                    }
                    m_AuditMarkEdit.lv_AuditMark.EndUpdate();
                    // The stored selection index is capped at the last row, e.g. 7 with 5 items
                    // becomes 4. The row is then selected and scrolled into view.
                    if (m_AuditMarkEdit.lv_AuditMark.Items.Count > 0)
                    {
                        if (m_DefAuditMarkSelIndex > (m_AuditMarkEdit.lv_AuditMark.Items.Count - 1))
                        {
                            m_DefAuditMarkSelIndex = (m_AuditMarkEdit.lv_AuditMark.Items.Count - 1);
                        }
                        m_AuditMarkEdit.lv_AuditMark.Items[m_DefAuditMarkSelIndex].Selected = true;
                        m_AuditMarkEdit.lv_AuditMark.EnsureVisible(m_DefAuditMarkSelIndex);
                    }
                    else
                    {
                        // An empty list gives the same disabled state as a drawing with no cache
                        // records.
                        DefaultAuditMarkEditDlg();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // On any failure the dialog is reset to its disabled state before the error is
                // shown.
                DefaultAuditMarkEditDlg();
                MessageBox.Show("初始化界面失败！原因：" + ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private static void DefaultAuditMarkEditDlg()
        {
            // The default state disables every action, clears all text fields and the content Tag,
            // and leaves the feedback save button disabled.
            m_AuditMarkEdit.bt_Synchro.Enabled = false;

            m_AuditMarkEdit.lv_AuditMark.Enabled = false;
            m_AuditMarkEdit.lv_AuditMark.BeginUpdate();
            m_AuditMarkEdit.lv_AuditMark.Items.Clear();
            m_AuditMarkEdit.lv_AuditMark.EndUpdate();

            m_AuditMarkEdit.bt_Del.Enabled = false;
            m_AuditMarkEdit.bt_Jump.Enabled = false;
            m_AuditMarkEdit.bt_Previous.Enabled = false;
            m_AuditMarkEdit.bt_Next.Enabled = false;

            m_AuditMarkEdit.tb_AuditUser.Text = string.Empty;
            m_AuditMarkEdit.tb_AuditType.Text = string.Empty;
            m_AuditMarkEdit.rtb_AuditMarkContent.Text = string.Empty;
            m_AuditMarkEdit.rtb_AuditMarkContent.Tag = string.Empty;

            m_AuditMarkEdit.rtb_Feedback.Text = string.Empty;
            // NotProcessed is checked first and the other radio buttons are cleared. Each change
            // can raise the shared check_Change_click handler.
            m_AuditMarkEdit.rbt_NotProcessed.Checked = true;
            m_AuditMarkEdit.rbt_Processed.Checked = false;
            m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
            m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
            m_AuditMarkEdit.rbt_Dispute.Checked = false;
            m_AuditMarkEdit.bt_SaveFeedback.Enabled = false;
        }

        #endregion


        #endregion
        #endregion
    }
}
