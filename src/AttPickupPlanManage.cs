/*
 * Manages drawing-collection templates from a modeless dialog; each template is a server-stored
 * record whose Info string holds a JSON list of attribute boxes, each with a name, position, width
 * and height. ShowDialog must run first, because every static handler works on the dialog instance
 * it creates. The user picks a frame area in the drawing (one per document, kept in
 * m_FrameAreaIdDir), and TemplateInfoManager draws the checked template's boxes into it. A timer
 * compares the boxes in the drawing with the attribute rows and marks any that differ in red. The
 * sync button then copies the drawing geometry into the template and saves it through
 * ServerProjectData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

using MelleRiaExtent;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 图纸采集方案管理
    /// </summary>
    class AttPickupPlanManage
    {
        /// <summary>
        /// Set when the dialog closes to the DTO of the first selected template row; m_ShowPlan
        /// receives that template's name at the same moment.
        /// </summary>
        public static BackstageTemplateDTO m_CurTemplateDTO = null;
        /// <summary>
        /// Must be assigned before the dialog closes whenever m_ParDlg is set, because the close
        /// handler writes the chosen template's name into it.
        /// </summary>
        public static TextBox m_ShowPlan = null;
        /// <summary>
        /// Shown again when the dialog closes, provided it has not been disposed.
        /// </summary>
        public static Form m_ParDlg = null;
        /// <summary>
        /// Every handler reads this field, so none of them can work before ShowDialog has assigned
        /// it.
        /// </summary>
        public static AttPickupPlan m_AttPickupPlanDlg = null;
        /// <summary>
        /// 图框区域ID集合 key-文档名 value -ID
        /// </summary>
        public static Dictionary<string, ObjectId> m_FrameAreaIdDir = new Dictionary<string, ObjectId>();
        /// <summary>
        /// 是否正在进行同步校验
        /// </summary>
        public static bool m_IsSynchronization = false;

        /// <summary>
        /// 显示属性构建方案管理界面
        /// </summary>
        public static void ShowDialog()
        {
            try
            {
                // Each call builds a new dialog and overwrites the static field, so the static
                // handlers always act on the most recently shown dialog.
                m_AttPickupPlanDlg = new AttPickupPlan();
                m_AttPickupPlanDlg.lv_Templates.ItemChecked += new ItemCheckedEventHandler(lv_Templates_ItemChecked);

                m_AttPickupPlanDlg.mi_Add.Click += new EventHandler(mi_Add_Click);
                m_AttPickupPlanDlg.mi_Del.Click += new EventHandler(mi_Del_Click);
                m_AttPickupPlanDlg.mi_SaveAs.Click += new EventHandler(mi_SaveAs_Click);
                m_AttPickupPlanDlg.mi_AddAtt.Click += new EventHandler(mi_AddAtt_Click);
                m_AttPickupPlanDlg.mi_ModefiyAtt.Click += new EventHandler(mi_ModefiyAtt_Click);
                m_AttPickupPlanDlg.mi_DelAtt.Click += new EventHandler(mi_DelAtt_Click);
                m_AttPickupPlanDlg.bt_PostionSimulation.Click += new EventHandler(bt_PostionSimulation_Click);
                m_AttPickupPlanDlg.bt_Synchronization.Click += new EventHandler(bt_Synchronization_Click);
                // The tick runs the periodic comparison in time_Synchronization_Tick; the timer
                // only starts once the dialog has been shown.
                m_AttPickupPlanDlg.timer_Synchronization.Tick += new EventHandler(time_Synchronization_Tick);
                m_AttPickupPlanDlg.FormClosed += new FormClosedEventHandler(m_ReplaceFrameDlg_FormClosed);
                m_AttPickupPlanDlg.MouseLeave += new EventHandler(AttPickupPlan_MouseLeave);
                // The modeless dialog lets the user keep working in the drawing; the call returns
                // at once, so the timer can be started on the next line.
                Application.ShowModelessDialog(m_AttPickupPlanDlg);
                m_AttPickupPlanDlg.timer_Synchronization.Start();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("ReplaceFrameProcess异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// 鼠标离开界面
        /// </summary>
        public static void AttPickupPlan_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc != null)
                {
                    // Keyboard focus goes back to the drawing window once the pointer leaves the
                    // dialog, so the next drawing input needs no extra click.
                    CADBase.SetFocus(doc.Window.Handle);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("m_ReplaceFrameDlg_FormClosed异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 关闭属性构建方案管理界面
        /// </summary>
        public static void m_ReplaceFrameDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Removes the frame area from the drawing but leaves its entry in
                // m_FrameAreaIdDir; later handlers call IsFrameArea to find out whether the stored
                // id still refers to an area.
                TemplateInfoManager.GetInstance().DelFrameArea();

                if (m_ParDlg != null && !m_ParDlg.IsDisposed)
                {
                    m_ParDlg.Show();
                    // Uses SelectedItems (the highlighted row), while the other handlers go by
                    // CheckedItems.
                    if (m_AttPickupPlanDlg.lv_Templates.SelectedItems.Count > 0)
                    {
                        BackstageTemplateDTO dto = m_AttPickupPlanDlg.lv_Templates.SelectedItems[0].Tag as BackstageTemplateDTO;
                        m_ShowPlan.Text = dto.Name;
                        m_CurTemplateDTO = dto;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("m_ReplaceFrameDlg_FormClosed异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 构建方案选择改变
        /// </summary>
        public static void lv_Templates_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            try
            {
                // ItemChecked fires on both checking and unchecking, so an uncheck that leaves
                // nothing checked ends here. When several rows are checked, the first one in list
                // order is used.
                if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count == 0)
                {
                    return;
                }
                // Disabled while the drawing is rebuilt; the timer enables it again once it finds
                // a box that differs from its row.
                m_AttPickupPlanDlg.bt_Synchronization.Enabled = false;
                var curItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                //先判断是否生成了图框区域
                bool isRes = true;
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    isRes = false;
                }
                else
                {
                    if (!m_FrameAreaIdDir.ContainsKey(doc.Name))
                    {
                        isRes = false;
                    }
                    else
                    {
                        if (!MelleRiaExtentAPI.IsFrameArea(m_FrameAreaIdDir[doc.Name]))
                        {
                            isRes = false;
                        }
                    }
                }
                // Without a valid frame area for the active document, checking a template changes
                // nothing in the drawing.
                if (!isRes)
                {
                    return;
                }
                // Clears every drawn box first, so boxes left from the previously checked template
                // do not stay next to the new ones.
                TemplateInfoManager.GetInstance().DelFrameAllAtt();
                BackstageTemplateDTO dto = curItem.Tag as BackstageTemplateDTO;
                // An empty Info means the template has no attributes, so the area is left empty.
                if (!string.IsNullOrEmpty(dto.Info))
                {
                    List<BackstageTemplateAttDTO> attList = DTOInfoMethod.GetBackstageTemplateAttJsonObject(dto.Info);
                    TemplateInfoManager.GetInstance().CreateFrameAllAtt(m_FrameAreaIdDir[doc.Name], attList);
                }
                CADBase.SetFocus(doc.Window.Handle);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("lv_Templates_ItemChecked异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// 同步校验定时事件
        /// </summary>
        public static void time_Synchronization_Tick(object sender, EventArgs e)
        {
            //正在进行同步校验的话，不能再重复校验了
            if (m_IsSynchronization)
            {
                // Prevents a tick from starting while an earlier one is still running. The flag is
                // cleared after the try/catch, so an exception cannot leave it set.
                return;
            }
            m_IsSynchronization = true;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                List<TemplateAttInfo> listAttInfos = new List<TemplateAttInfo>();
                // Collects the name, insertion point and size of every attribute box currently in
                // the drawing.
                TemplateInfoManager.GetInstance().GetAllAttInfo(ref listAttInfos);
                // With no boxes drawn, row colours and the sync button are left as they were.
                if (listAttInfos.Count > 0)
                {
                    // Despite its name, this becomes true as soon as any row differs from its
                    // drawn box, and that value enables the sync button.
                    bool isAllSynchronized = false;
                    foreach (ListViewItem lvItem in m_AttPickupPlanDlg.lv_TemplateAtt.Items)
                    {
                        BackstageTemplateAttDTO attDto = lvItem.Tag as BackstageTemplateAttDTO;
                        Point3d pt = new Point3d(attDto.PositionX, attDto.PositionY, 0);
                        foreach (TemplateAttInfo info in listAttInfos)
                        {
                            // Rows are matched to boxes by exact name. A row with no box of the
                            // same name keeps whatever colour it had.
                            if (info.name.CompareTo(lvItem.Text) == 0)
                            {
                                Point3d pt2 = new Point3d(info.insertPtX, info.insertPtY, 0);
                                // Tolerance is 0.1 drawing units. A row at (100,50) with its box
                                // at (100.05,50.08) is about 0.094 apart and passes, while a width
                                // of 20 against 20.2 differs by 0.2 and turns the row red.
                                if (pt.DistanceTo(pt2) > 0.1 || Math.Abs(attDto.Width - info.width) > 0.1 || Math.Abs(attDto.Height - info.height) > 0.1)
                                {
                                    lvItem.BackColor = Color.Red;
                                    isAllSynchronized = true;
                                }
                                else
                                {
                                    // A row that matches again gets the list's own background
                                    // back.
                                    lvItem.BackColor = m_AttPickupPlanDlg.lv_TemplateAtt.BackColor;
                                }
                            }
                        }
                    }
                    m_AttPickupPlanDlg.bt_Synchronization.Enabled = isAllSynchronized;
                }
            }
            catch (System.Exception ex)
            {
                if (doc != null)
                {
                    // Errors go to the command line instead of a message box, which would
                    // otherwise pop up on every tick.
                    doc.Editor.WriteMessage("\n" + ex.Message);
                }
            }
            m_IsSynchronization = false;
        }

        /// <summary>
        /// 增加属性构建方案
        /// </summary>
        public static void mi_Add_Click(object sender, EventArgs e)
        {
            try
            {
                UserImport userImportDlg = new UserImport();
                // The dialog result is ignored here; only an empty name stops the creation.
                userImportDlg.ShowDialog();
                string templateName = userImportDlg.textBox1.Text;
                //如果模板名称为空的话，则不创建
                if (string.IsNullOrEmpty(templateName))
                {
                    return;
                }
                bool isExistSameTemplateName = false;
                foreach (ListViewItem lvItem in m_AttPickupPlanDlg.lv_Templates.Items)
                {
                    // The duplicate test compares item Name and is case-sensitive, unlike the
                    // case-insensitive test used for attribute names.
                    if (lvItem.Name.CompareTo(templateName) == 0)
                    {
                        isExistSameTemplateName = true;
                        break;
                    }
                }
                if (isExistSameTemplateName)
                {
                    // Thrown so that the catch below shows the message.
                    throw new System.Exception("存在同名模板！");
                }
                BackstageTemplateDTO dto = new BackstageTemplateDTO();
                dto.Name = templateName;
                // A new template starts with no attributes, which is stored as an empty Info.
                dto.Info = string.Empty;
                dto.Designer = GlobalData.CurUserDTO.UserName;
                dto.DesignerID = GlobalData.CurUserDTO.ID;
                BackstageTemplateDTO newDto = ServerProjectData.AddBackstageTemplate(dto);
                // The row is added only when the server returns a DTO. Its Tag keeps that returned
                // DTO, whose ID is later used for deletion.
                if (newDto != null)
                {
                    m_AttPickupPlanDlg.lv_Templates.BeginUpdate();
                    ListViewItem item = new ListViewItem();
                    item.Text = templateName;
                    item.Name = templateName;
                    item.SubItems.Add(GlobalData.CurUserDTO.UserName);
                    item.Tag = newDto;
                    m_AttPickupPlanDlg.lv_Templates.Items.Add(item);
                    m_AttPickupPlanDlg.lv_Templates.EndUpdate();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("mi_Add_Click异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 删除属性构建方案
        /// </summary>
        public static void mi_Del_Click(object sender, EventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    // A null document is turned into an exception so the catch reports it.
                    throw new System.Exception("当前未开启任何文档！");
                }
                ListViewItem curItem = null;
                if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count == 0)
                {
                    MessageBox.Show("未选择任何一个模板！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    curItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                }
                // Removes the frame area and any boxes drawn in it before the server deletion. The
                // m_FrameAreaIdDir entry stays.
                TemplateInfoManager.GetInstance().DelFrameArea();
                BackstageTemplateDTO dto = curItem.Tag as BackstageTemplateDTO;
                bool isRes = ServerProjectData.DelBackstageTemplate(dto.ID);
                // The list rows change only when the server reports that the deletion succeeded.
                if (isRes)
                {
                    m_AttPickupPlanDlg.lv_Templates.BeginUpdate();
                    m_AttPickupPlanDlg.lv_Templates.Items.Remove(curItem);
                    m_AttPickupPlanDlg.lv_Templates.SelectedItems.Clear();
                    m_AttPickupPlanDlg.lv_Templates.EndUpdate();

                    m_AttPickupPlanDlg.lv_TemplateAtt.BeginUpdate();
                    // The attribute list is emptied after the template row is removed.
                    m_AttPickupPlanDlg.lv_TemplateAtt.Items.Clear();
                    m_AttPickupPlanDlg.lv_TemplateAtt.EndUpdate();
                }
                CADBase.SetFocus(doc.Window.Handle);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("mi_Del_Click异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 图纸采集方案另存为
        /// </summary>
        public static void mi_SaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                //1、获取当前列表中选择项
                ListViewItem curItem = null;
                if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count == 0)
                {
                    MessageBox.Show("未选择任何一个模板！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    curItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                }
                //2、弹出界面，输入方案名称
                UserImport userImportDlg = new UserImport();
                userImportDlg.ShowDialog();
                string templateName = userImportDlg.textBox1.Text;
                //如果模板名称为空的话，则不创建
                if (string.IsNullOrEmpty(templateName))
                {
                    return;
                }
                bool isExistSameTemplateName = false;
                foreach (ListViewItem lvItem in m_AttPickupPlanDlg.lv_Templates.Items)
                {
                    if (lvItem.Name.CompareTo(templateName) == 0)
                    {
                        isExistSameTemplateName = true;
                        break;
                    }
                }
                if (isExistSameTemplateName)
                {
                    throw new System.Exception("存在同名模板！");
                }
                BackstageTemplateDTO curDto = curItem.Tag as BackstageTemplateDTO;
                //根据选中项的数据信息重新创建一个模板数据
                BackstageTemplateDTO newDto = new BackstageTemplateDTO();
                // The copy's ID is cleared so it does not carry the source template's ID. Info,
                // the attribute JSON, is copied unchanged.
                newDto.ID = string.Empty;
                newDto.Name = templateName;
                newDto.Info = curDto.Info;
                newDto.Designer = GlobalData.CurUserDTO.UserName;
                newDto.DesignerID = GlobalData.CurUserDTO.ID;
                BackstageTemplateDTO newDto2 = ServerProjectData.AddBackstageTemplate(newDto);
                if (newDto2 != null)
                {
                    m_AttPickupPlanDlg.lv_Templates.BeginUpdate();
                    ListViewItem item = new ListViewItem();
                    item.Text = templateName;
                    item.Name = templateName;
                    item.SubItems.Add(GlobalData.CurUserDTO.UserName);
                    item.Tag = newDto2;
                    m_AttPickupPlanDlg.lv_Templates.Items.Add(item);
                    m_AttPickupPlanDlg.lv_Templates.EndUpdate();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("mi_SaveAs_Click异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 增加属性
        /// </summary>
        public static void mi_AddAtt_Click(object sender, EventArgs e)
        {
            try
            {
                //1、判断图框区域是否已经创建了
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // A null active document makes doc.Name throw; the catch reports it.
                if (!m_FrameAreaIdDir.ContainsKey(doc.Name))
                {
                    MessageBox.Show("请先创建模拟区域！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!MelleRiaExtentAPI.IsFrameArea(m_FrameAreaIdDir[doc.Name]))
                {
                    MessageBox.Show("请先创建模拟区域！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                //2、获取选中的方案
                ListViewItem curItem = null;
                if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count == 0)
                {
                    MessageBox.Show("未选择任何一个模板！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    curItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                }
                //3、弹出界面，输入方案名称
                UserImport userImportDlg = new UserImport();
                // Unlike the template dialogs, cancelling here stops the operation.
                if (userImportDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string attName = userImportDlg.textBox1.Text;
                //如果模板名称为空的话，则不创建
                if (string.IsNullOrEmpty(attName))
                {
                    MessageBox.Show("属性名为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                //判断同名属性
                foreach (ListViewItem item in m_AttPickupPlanDlg.lv_TemplateAtt.Items)
                {
                    // Names are compared in upper case, so "Width" and "WIDTH" count as
                    // duplicates.
                    if (item.Text.ToUpper() == attName.ToUpper())
                    {
                        MessageBox.Show("属性名重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // The dialog is hidden while CreateFrameAtt works in the drawing. The catch shows
                // it again if that call throws.
                m_AttPickupPlanDlg.Hide();
                TemplateAttInfo info = TemplateInfoManager.GetInstance().CreateFrameAtt(m_FrameAreaIdDir[doc.Name], attName);
                m_AttPickupPlanDlg.Show();
                CADBase.SetFocus(doc.Window.Handle);
                //创建模板属性
                BackstageTemplateDTO curDto = curItem.Tag as BackstageTemplateDTO;
                List<BackstageTemplateAttDTO> listAtts = DTOInfoMethod.GetBackstageTemplateAttJsonObject(curDto.Info);
                // Treats a null parse result as an empty attribute list, so the new attribute
                // becomes the first entry.
                if (listAtts == null)
                {
                    listAtts = new List<BackstageTemplateAttDTO>();
                }
                BackstageTemplateAttDTO newAttDto = new BackstageTemplateAttDTO();
                newAttDto.Name = info.name;
                newAttDto.PositionX = info.insertPtX;
                newAttDto.PositionY = info.insertPtY;
                newAttDto.Width = info.width;
                newAttDto.Height = info.height;
                listAtts.Add(newAttDto);
                 // The template's Info is rewritten to include the new box's geometry as returned
                 // by CreateFrameAtt.
                 curDto.Info = DTOInfoMethod.GetJsonString(listAtts);
                //更新
                BackstageTemplateDTO newDto = ServerProjectData.AddBackstageTemplate(curDto);
                if (newDto != null)
                {
                    m_AttPickupPlanDlg.lv_TemplateAtt.BeginUpdate();
                    ListViewItem item = new ListViewItem();
                    item.Text = attName;
                    string posStr = string.Format("{0},{1}", info.insertPtX, info.insertPtY);
                    item.SubItems.Add(posStr);
                    item.SubItems.Add(info.width.ToString());
                    item.SubItems.Add(info.height.ToString());
                    // The timer and the delete handler read this attribute DTO back from the row's
                    // Tag.
                    item.Tag = newAttDto;
                    m_AttPickupPlanDlg.lv_TemplateAtt.Items.Add(item);
                    m_AttPickupPlanDlg.lv_TemplateAtt.EndUpdate();
                    // Replacing the template row's Tag means later edits start from the DTO the
                    // server returned.
                    curItem.Tag = newDto;//记录已经插入过的
                }
            }
            catch (System.Exception ex)
            {
                m_AttPickupPlanDlg.Show();
                MessageBox.Show("mi_AddAtt_Click异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 修改属性信息
        /// </summary>
        public static void mi_ModefiyAtt_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 删除属性信息
        /// </summary>
        public static void mi_DelAtt_Click(object sender, EventArgs e)
        {
            // The attribute comes from the selected row, while the template comes from the checked
            // row further down.
            if (m_AttPickupPlanDlg.lv_TemplateAtt.SelectedItems.Count == 0)
            {
                return;
            }
            var curItem = m_AttPickupPlanDlg.lv_TemplateAtt.SelectedItems[0];
            //先判断是否生成了图框区域
            bool isRes = true;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                isRes = false;
            }
            else
            {
                if (!m_FrameAreaIdDir.ContainsKey(doc.Name))
                {
                    isRes = false;
                }
                else
                {
                    if (!MelleRiaExtentAPI.IsFrameArea(m_FrameAreaIdDir[doc.Name]))
                    {
                        isRes = false;
                    }
                }
            }

            ListViewItem paItem = null;
            if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count == 0)
            {
                MessageBox.Show("未选择任何一个模板！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                paItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
            }
            // The box is removed from the drawing only when a valid area exists; the saved
            // template is updated either way.
            if (isRes)
            {
                TemplateInfoManager.GetInstance().DelFrameAtt(curItem.Text);
            }
            BackstageTemplateAttDTO childDto = curItem.Tag as BackstageTemplateAttDTO;
            BackstageTemplateDTO dto = paItem.Tag as BackstageTemplateDTO;
            List<BackstageTemplateAttDTO> attList = DTOInfoMethod.GetBackstageTemplateAttJsonObject(dto.Info);
            if (attList == null)
            {
                attList = new List<BackstageTemplateAttDTO>();
            }
            // Only the first entry with the same name is removed. The break is needed because
            // removing from a List while enumerating it makes the next step of the foreach throw.
            foreach (BackstageTemplateAttDTO attDto in attList)
            {
                if (attDto.Name.CompareTo(childDto.Name) == 0)
                {
                    attList.Remove(attDto);
                    break;
                }
            }
            // An empty list is stored as an empty Info, the same form a new template has, so the
            // checked handler draws nothing for it.
            if (attList.Count == 0)
            {
                dto.Info = string.Empty;
            }
            else
            {
                dto.Info = DTOInfoMethod.GetJsonString(attList);
            }
            BackstageTemplateDTO newDto = ServerProjectData.AddBackstageTemplate(dto);
            if (newDto != null)
            {
                m_AttPickupPlanDlg.lv_TemplateAtt.BeginUpdate();
                m_AttPickupPlanDlg.lv_TemplateAtt.Items.Remove(curItem);
                m_AttPickupPlanDlg.lv_TemplateAtt.EndUpdate();
                paItem.Tag = newDto;//记录已经插入过的
            }
            if (doc != null)
            {
                CADBase.SetFocus(doc.Window.Handle);
            }
        }

        /// <summary>
        /// 位置模拟
        /// </summary>
        public static void bt_PostionSimulation_Click(object sender, EventArgs e)
        {
            try
            {
                // Hidden so the user can pick in the drawing; every exit path below shows it
                // again.
                m_AttPickupPlanDlg.Hide();
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // A valid area for this document is kept as it is, and the user is told so. A
                // stale id, meaning IsFrameArea returns false, is dropped so a new area can be
                // picked.
                if (m_FrameAreaIdDir.ContainsKey(doc.Name))
                {
                    if (MelleRiaExtentAPI.IsFrameArea(m_FrameAreaIdDir[doc.Name]))
                    {
                        MessageBox.Show("模拟区域已经创建！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        m_AttPickupPlanDlg.Show();
                        return;
                    }
                    m_FrameAreaIdDir.Remove(doc.Name);
                }

                doc.Editor.WriteMessage("\n请选择需要识别的图框区域:");
                ObjectId objId = ObjectId.Null;
                // CreateFrameArea fills objId through ref; a null id means nothing was picked.
                TemplateInfoManager.GetInstance().CreateFrameArea(ref objId);
                //如果没有选择对象的话，则退出
                if (objId.IsNull)
                {
                    m_AttPickupPlanDlg.Show();
                    return;
                }
                // Dictionary.Add throws on a duplicate key, so any existing entry is removed
                // before the new id is stored.
                if (m_FrameAreaIdDir.ContainsKey(doc.Name))
                {
                    m_FrameAreaIdDir.Remove(doc.Name);
                }
                m_FrameAreaIdDir.Add(doc.Name, objId);
                //判断当前是否有选中的构建方案
                if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count != 0)
                {
                    ListViewItem curItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                    BackstageTemplateDTO dto = curItem.Tag as BackstageTemplateDTO;
                    List<BackstageTemplateAttDTO> listAttDto = DTOInfoMethod.GetBackstageTemplateAttJsonObject(dto.Info);
                    // A null list means the checked template has no attributes, so only the empty
                    // area is left.
                    if (listAttDto != null)
                    {
                        // Once an area is created, the boxes of the checked template are drawn
                        // into it straight away.
                        TemplateInfoManager.GetInstance().CreateFrameAllAtt(m_FrameAreaIdDir[doc.Name], listAttDto);
                    }
                }
                m_AttPickupPlanDlg.Show();
            }
            catch (System.Exception ex)
            {
                m_AttPickupPlanDlg.Show();
                MessageBox.Show("bt_PostionSimulation_Click异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 同步校验
        /// </summary>
        public static void bt_Synchronization_Click(object sender, EventArgs e)
        {
            try
            {
                //1、获取选中的方案
                ListViewItem curItem = null;
                // Syncing writes into the checked template, not the selected one.
                if (m_AttPickupPlanDlg.lv_Templates.CheckedItems.Count == 0)
                {
                    MessageBox.Show("未选择任何一个模板！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    curItem = m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                }
                //2、进行同步
                BackstageTemplateDTO dto = curItem.Tag as BackstageTemplateDTO;
                List<BackstageTemplateAttDTO> attList = DTOInfoMethod.GetBackstageTemplateAttJsonObject(dto.Info);
                List<TemplateAttInfo> listAttInfos = new List<TemplateAttInfo>();
                TemplateInfoManager.GetInstance().GetAllAttInfo(ref listAttInfos);
                if (listAttInfos.Count > 0)
                {
                    // When boxes exist but Info parses to null, this loop throws and the catch
                    // reports it.
                    foreach (BackstageTemplateAttDTO attDto in attList)
                    {
                        foreach (TemplateAttInfo info in listAttInfos)
                        {
                            // Drawing geometry is copied onto the DTO with the same exact name.
                            // DTOs with no box keep their stored values, and if several boxes
                            // share a name, the last one wins.
                            if (info.name.CompareTo(attDto.Name) == 0)
                            {
                                attDto.PositionX = info.insertPtX;
                                attDto.PositionY = info.insertPtY;
                                attDto.Width = info.width;
                                attDto.Height = info.height;
                            }
                        }
                    }
                }
                
                //重新更新
                dto.Info = DTOInfoMethod.GetJsonString(attList);
                // The template is saved even when no boxes were found, and then Info holds the
                // re-serialized, unchanged list.
                BackstageTemplateDTO newDto = ServerProjectData.AddBackstageTemplate(dto);
                if (newDto != null)
                {
                    //已经创建
                    curItem.Tag = newDto;
                    // The attribute list is rebuilt from the returned Info, so it shows what the
                    // server stored instead of the local copy.
                    List<BackstageTemplateAttDTO> attList2 = DTOInfoMethod.GetBackstageTemplateAttJsonObject(newDto.Info);
                    if (attList2 != null)
                    {
                        //重新显示
                        m_AttPickupPlanDlg.lv_TemplateAtt.BeginUpdate();
                        m_AttPickupPlanDlg.lv_TemplateAtt.Items.Clear();
                        foreach (BackstageTemplateAttDTO attDto in attList2)
                        {
                            ListViewItem item = m_AttPickupPlanDlg.lv_TemplateAtt.Items.Add(attDto.Name);
                            string posStr = string.Format("{0},{1}", attDto.PositionX, attDto.PositionY);
                            item.SubItems.Add(posStr);
                            item.SubItems.Add(attDto.Width.ToString());
                            item.SubItems.Add(attDto.Height.ToString());
                            item.Tag = attDto;
                        }
                        m_AttPickupPlanDlg.lv_TemplateAtt.EndUpdate();
                    }
                }

                // Disabled after syncing; the next timer tick enables it again if any row still
                // differs from its box.
                m_AttPickupPlanDlg.bt_Synchronization.Enabled = false;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("bt_Synchronization_Click异常：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
