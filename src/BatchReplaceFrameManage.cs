/*
 * Drives a modeless batch tool that finds drawing frames in DWG files and replaces them with
 * template frame blocks from a chosen frame type folder. The add buttons queue files that two
 * timers in turn open, send an init command to, and read through GetImportFileInfo into lv_Files;
 * a selection button reads frames from picked objects instead. Selecting a file fills a grid whose
 * rows hold the same FrameReplaceInfo objects, so grid edits decide what is replaced. A third
 * timer sends a process command to each listed file, and FrameReplaceProcess with InsertFrame
 * swaps the frames. The timers share isLock and the index fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.DataInteraction;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Owns the form and all batch state. ShowDialog replaces m_BatchReplaceFrame each time it
    /// runs, and the index fields are reset by the add and start buttons rather than per form, so
    /// one instance serves one open form at a time.
    /// </summary>
    public class BatchReplaceFrameManage
    {
        /// <summary>
        /// The form that every handler reads and writes. It is set in ShowDialog and set to null in
        /// the FormClosed handler, so each handler relies on the form still being open while it
        /// runs.
        /// </summary>
        public BatchReplaceFrame m_BatchReplaceFrame = null;
        List<TemplateInfo> m_TemplateInfos = new List<TemplateInfo>();
        /// <summary>
        /// Row index of the grid cell whose combo box editor was last shown in column 5. The
        /// combo's change handler uses it to find the FrameReplaceInfo to update, because the
        /// editing ComboBox it receives does not carry the row.
        /// </summary>
        int selCombLine = 0;

        /// <summary>
        /// Creates a new form, hooks every handler and shows it modeless with Show, so the method
        /// returns true at once while the form stays open and the timers drive the batch work. Any
        /// exception during setup is shown in a message box and gives false.
        /// </summary>
        public bool ShowDialog()
        {
            try
            {
                m_BatchReplaceFrame = new BatchReplaceFrame();
                m_BatchReplaceFrame.Load += new EventHandler(m_BatchReplaceFrame_Load);
                m_BatchReplaceFrame.bt_SelModeConfig.Click += new EventHandler(bt_SelModeConfig_Click);
                m_BatchReplaceFrame.bt_AddLocal.Click += new EventHandler(bt_AddLocal_Click);
                m_BatchReplaceFrame.bt_Del.Click += new EventHandler(bt_Del_Click);
                m_BatchReplaceFrame.bt_AddCurrent.Click += new EventHandler(bt_AddCurrent_Click);
                m_BatchReplaceFrame.bt_SelCur.Click += new EventHandler(bt_SelCur_Click);
                m_BatchReplaceFrame.cb_FrameType.SelectedIndexChanged += new EventHandler(FrameType_SelectedIndexChanged);
                m_BatchReplaceFrame.lv_FrameInfo.CellContentClick += new DataGridViewCellEventHandler(FrameInfo_CellContentClick);
                m_BatchReplaceFrame.lv_FrameInfo.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(FrameInfo_EditingControlShowing);
                m_BatchReplaceFrame.bt_Start.Click += new EventHandler(bt_Start_Click);
                m_BatchReplaceFrame.bt_Stop.Click += new EventHandler(bt_Stop_Click);
                // Three timers drive the batch. The init and add timers import queued files and
                // FileLoop processes the list, and each tick handles at most one file.
                m_BatchReplaceFrame.timer_FileInitLoop.Tick += new EventHandler(timer_FileInit_Tick);
                m_BatchReplaceFrame.timer_FileLoop.Tick += new EventHandler(timer_FileLoop_Tick);
                m_BatchReplaceFrame.timer_FileAddLoop.Tick += new EventHandler(timer_FileAddLoop_Tick);
                m_BatchReplaceFrame.lv_Files.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(lv_Files_ItemSelectionChanged);
                m_BatchReplaceFrame.FormClosed += new FormClosedEventHandler(m_BatchReplaceFrame_FormClosed);
                // Show rather than ShowDialog keeps the form modeless, so the drawing stays usable
                // while it is open, for example to pick objects for bt_SelCur_Click.
                m_BatchReplaceFrame.Show();
                return true;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Resets the progress bar, disables the pause button until a batch runs, and fills the
        /// frame type combo from the comma-separated GlobalData.FrameType. Setting SelectedIndex to
        /// 0 raises FrameType_SelectedIndexChanged, which loads m_UseFrames. The template list has
        /// to be filled before any file is read, since frame matching in GetImportFileInfo and
        /// FrameReplaceInfoToRow picks names from it.
        /// </summary>
        void m_BatchReplaceFrame_Load(object sender, EventArgs e)
        {
            m_BatchReplaceFrame.pgBar_ModefiyPress.Maximum = 100;
            m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
            m_BatchReplaceFrame.bt_Stop.Enabled = false;
            foreach (string type in GlobalData.FrameType.Split(','))
            {
                m_BatchReplaceFrame.cb_FrameType.Items.Add(type);
            }
            if (GlobalData.FrameType.Split(',').Length > 0)
            {
                m_BatchReplaceFrame.cb_FrameType.SelectedIndex = 0;
            }
        }

        #region UI
        /// <summary>
        /// Only column 5, the replacement combo, gets a handler; columns 0 to 4 return early. The
        /// grid hands out its editing ComboBox each time a cell goes into edit, so the row is
        /// stored in selCombLine and the change handler is attached here and detached again in
        /// Combox_Leave when the editor loses focus.
        /// </summary>
        private void FrameInfo_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv.CurrentCell.RowIndex == -1 || dgv.CurrentCell.ColumnIndex == -1)
                return;
            int colIdx = dgv.CurrentCell.ColumnIndex;
            if (colIdx == 0 || colIdx == 1 || colIdx == 2 || colIdx == 3 || colIdx == 4)
                return;
            if (colIdx == 5)
            {
                selCombLine = dgv.CurrentCell.RowIndex;
                (e.Control as ComboBox).SelectedIndexChanged += BatchReplaceFrameManage_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Writes the chosen template file name into ReplaceType of the FrameReplaceInfo stored in
        /// the Tag of row selCombLine. That object is the same instance held in the file's
        /// frameInfos list, so the choice is what InsertFrame later uses. The handler also hooks
        /// Combox_Leave on the editor so that the change handler is removed when focus leaves. A
        /// null SelectedItem leaves ReplaceType unchanged.
        /// </summary>
        void BatchReplaceFrameManage_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            cb.Leave += Combox_Leave;
            try
            {
                if (cb.SelectedItem != null)
                {
                    FrameReplaceInfo selInfo = m_BatchReplaceFrame.lv_FrameInfo.Rows[selCombLine].Tag as FrameReplaceInfo;
                    selInfo.ReplaceType = cb.SelectedItem.ToString();
                    string[] splitStr = selInfo.ReplaceType.Split('_');
                }
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Unhooks the change handler, so later index changes on the editing control no longer
        /// write into the row stored in selCombLine.
        /// </summary>
        public void Combox_Leave(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            cb.SelectedIndexChanged -= BatchReplaceFrameManage_SelectedIndexChanged;
        }

        /// <summary>
        /// Hides this form and hands it, together with its tb_AttSelMode text box, to
        /// AttPickupPlanManage through static fields before opening that dialog. The template
        /// chosen there, AttPickupPlanManage.m_CurTemplateDTO, supplies the attribute boxes that
        /// GetImportFileInfo reads when a frame has no attributes.
        /// </summary>
        void bt_SelModeConfig_Click(object sender, EventArgs e)
        {
            m_BatchReplaceFrame.Hide();
            AttPickupPlanManage.m_ParDlg = m_BatchReplaceFrame;
            AttPickupPlanManage.m_ShowPlan = m_BatchReplaceFrame.tb_AttSelMode;
            AttPickupPlanManage.ShowDialog();
        }

        /// <summary>
        /// Needs an active document and at least one of the three mode switches, then lets the user
        /// pick DWG files. Each picked path is compared with the entries already in lv_Files
        /// through FrameReplaceImportFileInfo.Compare, and only new ones go into
        /// addImportFileInfos. The form is disabled and the init timer started. The files are then
        /// handled one per tick, and the form is enabled again only when the add timer reaches the
        /// end of the queue.
        /// </summary>
        void bt_AddLocal_Click(object sender, EventArgs e)
        {
            try
            {
                Document curDoc = Application.DocumentManager.MdiActiveDocument;
                if (curDoc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }

                // Without a mode GetImportFileInfo would find no frames, because each of its
                // searches runs only under its own switch.
                if (!m_BatchReplaceFrame.m_StandardAttMode && !m_BatchReplaceFrame.m_AttBlockMode && !m_BatchReplaceFrame.m_BulkMode)
                {
                    Application.ShowAlertDialog("请至少选择一种模式！");
                    return;
                }

                // Snapshot of the entries already listed, used only for the duplicate test below.
                List<FrameReplaceImportFileInfo> impInfos = new List<FrameReplaceImportFileInfo>();
                foreach (ListViewItem lvi in m_BatchReplaceFrame.lv_Files.Items)
                {
                    FrameReplaceImportFileInfo fri = lvi.Tag as FrameReplaceImportFileInfo;
                    impInfos.Add(fri);
                }

                string[] fnames = null;
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "图纸|*.dwg;";
                openFileDialog.Multiselect = true;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fnames = openFileDialog.FileNames; //返回选中文件的路径
                }
                else
                {
                    return;
                }
                if (fnames.Length == 0)
                {
                    return;
                }
                addImportFileInfos = new List<FrameReplaceImportFileInfo>();
                foreach (string fname in fnames)
                {
                    FrameReplaceImportFileInfo fri = new FrameReplaceImportFileInfo();
                    fri.filePath = fname;
                    fri.fileType = "本地导入";
                    bool isHave = false;
                    // The whole list is scanned even after a match; isHave only records whether
                    // any entry matched. Example: picking a.dwg and b.dwg when a.dwg is already
                    // listed queues only b.dwg.
                    foreach (FrameReplaceImportFileInfo impInfo in impInfos)
                    {
                        if (impInfo.Compare(fri))
                        {
                            isHave = true;
                        }
                    }
                    if (!isHave)
                    {
                        addImportFileInfos.Add(fri);
                    }
                }
                // The progress maximum is the number of new files. If every picked file was
                // already listed it is 0: the init tick finds index 0 equal to count 0 and hands
                // over at once to the add timer, whose first tick stops it and enables the form
                // again.
                m_BatchReplaceFrame.Enabled = false;
                addFileIndex = 0;
                initFileIndex = 0;
                m_BatchReplaceFrame.pgBar_ModefiyPress.Maximum = addImportFileInfos.Count;
                m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
                m_BatchReplaceFrame.pgBar_ModefiyPress.Step = 1;
                m_BatchReplaceFrame.timer_FileInitLoop.Interval = 500;
                m_BatchReplaceFrame.timer_FileInitLoop.Enabled = true;
                m_BatchReplaceFrame.timer_FileInitLoop.Start();
            }
            catch (Exception)
            {
                // Any failure before the timers start makes the form usable again, without a
                // message.
                m_BatchReplaceFrame.Enabled = true;
            }
        }

        /// <summary>
        /// Same flow as bt_AddLocal_Click but for the active drawing only, identified by its
        /// Document.Name. If that drawing is already listed, addImportFileInfos stays empty and the
        /// timers just run through and enable the form again.
        /// </summary>
        void bt_AddCurrent_Click(object sender, EventArgs e)
        {
            try
            {
                Document curDoc = Application.DocumentManager.MdiActiveDocument;
                if (curDoc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }

                if (!m_BatchReplaceFrame.m_StandardAttMode && !m_BatchReplaceFrame.m_AttBlockMode && !m_BatchReplaceFrame.m_BulkMode)
                {
                    Application.ShowAlertDialog("请至少选择一种模式！");
                    return;
                }

                List<FrameReplaceImportFileInfo> impInfos = new List<FrameReplaceImportFileInfo>();
                foreach (ListViewItem lvi in m_BatchReplaceFrame.lv_Files.Items)
                {
                    FrameReplaceImportFileInfo fri = lvi.Tag as FrameReplaceImportFileInfo;
                    impInfos.Add(fri);
                }

                addImportFileInfos = new List<FrameReplaceImportFileInfo>();
                FrameReplaceImportFileInfo curInfo = new FrameReplaceImportFileInfo();
                curInfo.filePath = curDoc.Name;
                curInfo.fileType = "本地导入";
                bool isHave = false;
                foreach (FrameReplaceImportFileInfo impInfo in impInfos)
                {
                    if (impInfo.Compare(curInfo))
                    {
                        isHave = true;
                    }
                }
                if (!isHave)
                {
                    addImportFileInfos.Add(curInfo);
                }
                m_BatchReplaceFrame.Enabled = false;
                addFileIndex = 0;
                initFileIndex = 0;
                m_BatchReplaceFrame.pgBar_ModefiyPress.Maximum = addImportFileInfos.Count;
                m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
                m_BatchReplaceFrame.pgBar_ModefiyPress.Step = 1;
                m_BatchReplaceFrame.timer_FileInitLoop.Interval = 500;
                m_BatchReplaceFrame.timer_FileInitLoop.Enabled = true;
                m_BatchReplaceFrame.timer_FileInitLoop.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a file entry from objects the user selects in the active drawing. The form is
        /// hidden and the drawing window focused so the selection happens in CAD.
        /// ToolFun.GetSelectionedResult is tried first and, when it gives nothing,
        /// ToolFun.GetSelectionResult. Cancelling both shows the form again and adds nothing. The
        /// selection overload of GetImportFileInfo reads only "_GW" blocks, and its result replaces
        /// every entry in lv_Files.
        /// </summary>
        void bt_SelCur_Click(object sender, EventArgs e)
        {
            try
            {
                Document curDoc = Application.DocumentManager.MdiActiveDocument;
                if (curDoc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                m_BatchReplaceFrame.Hide();
                CADBase.SetFocus(curDoc.Window.Handle);
                PromptSelectionResult resSel = ToolFun.GetSelectionedResult();
                if (null == resSel || resSel.Status != PromptStatus.OK)
                {
                    resSel = ToolFun.GetSelectionResult();
                    if (null == resSel || resSel.Status != PromptStatus.OK)
                    {
                        m_BatchReplaceFrame.Show();
                        return;
                    }
                }
                FrameReplaceImportFileInfo curInfo = new FrameReplaceImportFileInfo();
                curInfo.filePath = curDoc.Name;
                curInfo.fileType = "选择";
                curInfo = GetImportFileInfo(curInfo, resSel.Value.GetObjectIds(), curDoc);

                m_BatchReplaceFrame.lv_Files.BeginUpdate();
                // The list is cleared, so a selection entry is the only file and the start button
                // then processes just this drawing.
                m_BatchReplaceFrame.lv_Files.Items.Clear();
                ListViewItem lvi = new ListViewItem(Path.GetFileNameWithoutExtension(curInfo.filePath));
                lvi.Tag = curInfo;
                lvi.SubItems.Add(curInfo.fileType);
                lvi.SubItems.Add(curInfo.filePath);
                m_BatchReplaceFrame.lv_Files.Items.Add(lvi);
                m_BatchReplaceFrame.lv_Files.EndUpdate();
                // Selecting the new item raises ItemSelectionChanged, which fills lv_FrameInfo
                // with its frames.
                if (m_BatchReplaceFrame.lv_Files.Items.Count > 0)
                {
                    m_BatchReplaceFrame.lv_Files.Items[0].Selected = true;
                }
                m_BatchReplaceFrame.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Removes the selected entries from lv_Files. Their FrameReplaceInfo objects live in the
        /// items' Tags and go with them, so those files are no longer processed or used in
        /// duplicate checks.
        /// </summary>
        void bt_Del_Click(object sender, EventArgs e)
        {
            try
            {
                m_BatchReplaceFrame.lv_Files.BeginUpdate();
                foreach (ListViewItem lvi in m_BatchReplaceFrame.lv_Files.SelectedItems)
                {
                    m_BatchReplaceFrame.lv_Files.Items.Remove(lvi);
                }
                m_BatchReplaceFrame.lv_Files.EndUpdate();
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除异常：" + ex.Message);
            }
        }

        /// <summary>
        /// First pass over addImportFileInfos. Each tick takes the file at initFileIndex, activates
        /// it if it is already open or opens it, and queues the CoGwFrameReplaceInitFile command on
        /// the active document. The timer is turned off before the command is queued, so no further
        /// tick fires until the timer is enabled again. The finally block advances initFileIndex
        /// even when opening fails, so a failing file is skipped rather than retried. Once the
        /// index equals the count, the timer stops and timer_FileAddLoop starts with a fresh
        /// progress bar.
        /// </summary>
        private void timer_FileInit_Tick(object sender, EventArgs e)
        {
            // isLock is shared by all three timer handlers. A tick that arrives while another
            // handler is still running returns without touching any index.
            if (isLock)
                return;
            isLock = true;
            try
            {
                if (initFileIndex < addImportFileInfos.Count)
                {
                    FrameReplaceImportFileInfo curInfo = addImportFileInfos[initFileIndex];
                    Document curDoc = CADBase.IsDwgOpen(curInfo.filePath);
                    if (curDoc != null)
                    {
                        CADBase.ActiveDocment(curDoc);
                    }
                    else
                    {
                        curDoc = CADBase.OpenDwg(curInfo.filePath, false);
                    }
                    // The document is locked while the command string is queued.
                    // SendStringToExecute only queues the command, which runs after control
                    // returns to CAD.
                    using (curDoc.LockDocument())
                    {
                        m_BatchReplaceFrame.timer_FileInitLoop.Enabled = false;
                        //属性化
                        Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CoGwFrameReplaceInitFile ", true, false, true);
                    }
                    // Step is 1, so the bar moves by one file for each file queued in this pass.
                    m_BatchReplaceFrame.pgBar_ModefiyPress.Value += m_BatchReplaceFrame.pgBar_ModefiyPress.Step;
                }
                // This test runs after the work branch in the same tick, before the index is
                // advanced, so the two branches never both run. Example with two files: ticks see
                // index 0 and 1 and queue the command, and the third tick sees 2, equal to the
                // count, and switches timers.
                if (initFileIndex == addImportFileInfos.Count)
                {
                    m_BatchReplaceFrame.timer_FileInitLoop.Stop();

                    m_BatchReplaceFrame.pgBar_ModefiyPress.Maximum = addImportFileInfos.Count;
                    m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
                    m_BatchReplaceFrame.pgBar_ModefiyPress.Step = 1;
                    m_BatchReplaceFrame.timer_FileAddLoop.Interval = 500;
                    m_BatchReplaceFrame.timer_FileAddLoop.Enabled = true;
                    m_BatchReplaceFrame.timer_FileAddLoop.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                initFileIndex++;
            }
            isLock = false;
        }

        /// <summary>
        /// Second pass. For the file at addFileIndex it opens or activates the drawing, reads its
        /// frames with GetImportFileInfo, and adds a row to lv_Files with the file name, type and
        /// full path. It then closes the drawing with CloseAndDiscard, which also happens when the
        /// drawing was already open before the tick. Unlike the init pass the timer stays on, so
        /// one file is handled per 500 ms tick. At the end the progress bar resets and the form is
        /// enabled again.
        /// </summary>
        private void timer_FileAddLoop_Tick(object sender, EventArgs e)
        {
            if (isLock)
                return;
            isLock = true;
            try
            {
                if (addFileIndex < addImportFileInfos.Count)
                {
                    FrameReplaceImportFileInfo curInfo = addImportFileInfos[addFileIndex];
                    Document curDoc = CADBase.IsDwgOpen(curInfo.filePath);
                    if (curDoc != null)
                    {
                        CADBase.ActiveDocment(curDoc);
                    }
                    else
                    {
                        curDoc = CADBase.OpenDwg(curInfo.filePath, false);
                    }
                    // GetImportFileInfo returns null after showing its own message when reading
                    // fails. The next line then throws, the catch shows a second message, and
                    // finally still advances addFileIndex, so that file is not listed.
                    curInfo = GetImportFileInfo(curInfo, curDoc);
                    m_BatchReplaceFrame.lv_Files.BeginUpdate();
                    ListViewItem lvi = new ListViewItem(Path.GetFileNameWithoutExtension(curInfo.filePath));
                    lvi.Tag = curInfo;
                    lvi.SubItems.Add(curInfo.fileType);
                    lvi.SubItems.Add(curInfo.filePath);
                    m_BatchReplaceFrame.lv_Files.Items.Add(lvi);
                    m_BatchReplaceFrame.lv_Files.EndUpdate();
                    curDoc.CloseAndDiscard();
                    m_BatchReplaceFrame.pgBar_ModefiyPress.Value += m_BatchReplaceFrame.pgBar_ModefiyPress.Step;
                }
                // As in the init pass, the end test comes one tick after the last file, when the
                // index equals the count.
                if (addFileIndex == addImportFileInfos.Count)
                {
                    m_BatchReplaceFrame.timer_FileAddLoop.Stop();
                    m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
                    m_BatchReplaceFrame.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                addFileIndex++;
            }
            isLock = false;
        }

        /// <summary>
        /// Rebuilds the grid from scratch on every selection change, appending the frames of each
        /// selected file in list order. Each row is built by FrameReplaceInfoToRow, which keeps the
        /// FrameReplaceInfo in the row Tag. Errors are ignored, so the grid can be left partly
        /// filled.
        /// </summary>
        void lv_Files_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                m_BatchReplaceFrame.lv_FrameInfo.Rows.Clear();
                foreach (ListViewItem lvi in m_BatchReplaceFrame.lv_Files.SelectedItems)
                {
                    FrameReplaceImportFileInfo curInfo = lvi.Tag as FrameReplaceImportFileInfo;
                    foreach (FrameReplaceInfo row in curInfo.frameInfos)
                    {
                        DataGridViewRow dgvRow = new DataGridViewRow();
                        FrameReplaceInfoToRow(row, ref dgvRow);
                        m_BatchReplaceFrame.lv_FrameInfo.Rows.Add(dgvRow);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads m_UseFrames from the .dwg files in the chosen type's Block folder under
        /// g_strDrawingTemplatePath, sorted by name. ReplaceType is cleared on every frame of every
        /// listed file, so the next time rows are built FrameReplaceInfoToRow picks a default from
        /// the new folder; the grid is rebuilt now if files are selected. If the folder does not
        /// exist, m_UseFrames stays empty and existing ReplaceType values are kept.
        /// </summary>
        void FrameType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                m_BatchReplaceFrame.m_UseFrames.Clear();
                string path = GlobalData.g_strDrawingTemplatePath + "local\\图框目录\\" + m_BatchReplaceFrame.cb_FrameType.Text + "\\Block\\";
                if (Directory.Exists(path))
                {
                    DirectoryInfo dir = new DirectoryInfo(path);
                    foreach (FileInfo f in dir.GetFiles())
                    {
                        // ToLower makes the extension test case-insensitive, so A.DWG counts;
                        // other files are skipped.
                        if (f.Extension.ToLower() != ".dwg")
                            continue;
                        m_BatchReplaceFrame.m_UseFrames.Add(f.Name);
                    }
                    // Sorting matters because the matching loops keep the last name that fits, so
                    // among sorted names the alphabetically last match wins.
                    m_BatchReplaceFrame.m_UseFrames.Sort();
                    foreach (ListViewItem lvI in m_BatchReplaceFrame.lv_Files.Items)
                    {
                        FrameReplaceImportFileInfo curInfo = lvI.Tag as FrameReplaceImportFileInfo;
                        foreach (FrameReplaceInfo row in curInfo.frameInfos)
                        {
                            row.ReplaceType = string.Empty;
                        }
                    }
                    if (m_BatchReplaceFrame.lv_Files.SelectedItems.Count > 0)
                    {
                        m_BatchReplaceFrame.lv_FrameInfo.Rows.Clear();
                        foreach (ListViewItem lvi in m_BatchReplaceFrame.lv_Files.SelectedItems)
                        {
                            FrameReplaceImportFileInfo curInfo = lvi.Tag as FrameReplaceImportFileInfo;
                            foreach (FrameReplaceInfo row in curInfo.frameInfos)
                            {
                                DataGridViewRow dgvRow = new DataGridViewRow();
                                FrameReplaceInfoToRow(row, ref dgvRow);
                                m_BatchReplaceFrame.lv_FrameInfo.Rows.Add(dgvRow);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles only column 4, the replace check box. Its value is flipped here by hand and
        /// copied into IsReplace of the row's FrameReplaceInfo, so FrameReplaceProcess sees the
        /// change at once without waiting for the grid to commit an edit. Columns 0 to 3 return
        /// early, and column 5 falls to the default branch because the combo handler writes its
        /// value.
        /// </summary>
        public void FrameInfo_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1 || e.ColumnIndex == -1)
                    return;
                int colIdx = e.ColumnIndex;
                if (colIdx == 0 || colIdx == 1 || colIdx == 2 || colIdx == 3)
                    return;
                FrameReplaceInfo selectInfo = m_BatchReplaceFrame.lv_FrameInfo.Rows[e.RowIndex].Tag as FrameReplaceInfo;
                switch (colIdx)
                {
                    case 4:
                        DataGridViewCheckBoxCell cbcValue = (DataGridViewCheckBoxCell)m_BatchReplaceFrame.lv_FrameInfo[e.ColumnIndex, e.RowIndex];
                        // Convert.ToBoolean maps a null cell value to false, so an unset box
                        // becomes checked on its first click.
                        bool bChk = Convert.ToBoolean(cbcValue.Value);
                        if (bChk)
                        {
                            cbcValue.Value = false;
                        }
                        else
                        {
                            cbcValue.Value = true;
                        }
                        selectInfo.IsReplace = Convert.ToBoolean(cbcValue.Value);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog(ex.Message);
            }
        }

        /// <summary>
        /// Toggles the batch between running and stopped, based on the button caption. In both
        /// directions the progress bar and fileIndex are reset first, so stopping and starting
        /// again restarts at the first file instead of resuming; bt_Stop_Click pauses without
        /// losing the position. An empty list does nothing.
        /// </summary>
        private void bt_Start_Click(object sender, EventArgs e)
        {
            if (m_BatchReplaceFrame.lv_Files.Items.Count < 1)
                return;
            fileIndex = 0;
            m_BatchReplaceFrame.pgBar_ModefiyPress.Maximum = m_BatchReplaceFrame.lv_Files.Items.Count;
            m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
            m_BatchReplaceFrame.pgBar_ModefiyPress.Step = 1;
            m_BatchReplaceFrame.timer_FileLoop.Interval = 500;
            Button bt = sender as Button;
            // The running state is read from the caption itself, so these strings must match the
            // ones timer_FileLoop_Tick sets when a batch ends.
            if (bt.Text.CompareTo("启动") == 0)
            {
                m_BatchReplaceFrame.timer_FileLoop.Enabled = true;
                m_BatchReplaceFrame.timer_FileLoop.Start();
                bt.Text = "终止";
            }
            else if (bt.Text.CompareTo("终止") == 0)
            {
                m_BatchReplaceFrame.timer_FileLoop.Stop();
                bt.Text = "启动";
            }
        }

        /// <summary>
        /// Third pass, started by the start button over every entry of lv_Files. While isSuspend is
        /// set the tick does nothing. Otherwise it selects the entry at fileIndex, which refreshes
        /// the grid, opens or activates its drawing, turns this timer off and queues
        /// CoGwFrameReplaceProcess on the active document. fileIndex is advanced here only in the
        /// catch, which skips a file that failed. On success it keeps pointing at the current file,
        /// and the field is public. When the index passes the end, captions and state are reset.
        /// </summary>
        private void timer_FileLoop_Tick(object sender, EventArgs e)
        {
            if (isLock)
                return;
            isLock = true;
            if (!isSuspend)
            {
                if (fileIndex >= m_BatchReplaceFrame.lv_Files.Items.Count)
                {
                    m_BatchReplaceFrame.timer_FileLoop.Stop();
                    m_BatchReplaceFrame.pgBar_ModefiyPress.Value = 0;
                    fileIndex = 0;
                    m_BatchReplaceFrame.bt_Start.Text = "启动";
                    m_BatchReplaceFrame.bt_Stop.Text = "暂停";
                    isSuspend = false;
                    m_BatchReplaceFrame.bt_Stop.Enabled = false;
                }
                else
                {
                    m_BatchReplaceFrame.bt_Stop.Enabled = true;
                    try
                    { 
                        m_BatchReplaceFrame.lv_Files.Items[fileIndex].Selected = true;
                        FrameReplaceImportFileInfo curInfo = m_BatchReplaceFrame.lv_Files.Items[fileIndex].Tag as FrameReplaceImportFileInfo;
                        Document curDoc = CADBase.IsDwgOpen(curInfo.filePath);
                        if (curDoc != null)
                        {
                            CADBase.ActiveDocment(curDoc);
                        }
                        else
                        {
                            curDoc = CADBase.OpenDwg(curInfo.filePath, false);
                        }
                        using (curDoc.LockDocument())
                        {
                            // The timer is turned off before queuing, as in the init pass, so the
                            // next file waits until the timer is enabled again.
                            m_BatchReplaceFrame.timer_FileLoop.Enabled = false;
                            Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CoGwFrameReplaceProcess ", true, false, true);
                        }
                        m_BatchReplaceFrame.pgBar_ModefiyPress.Value += m_BatchReplaceFrame.pgBar_ModefiyPress.Step;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        fileIndex++;
                        m_BatchReplaceFrame.pgBar_ModefiyPress.Value += m_BatchReplaceFrame.pgBar_ModefiyPress.Step;
                    }
                }
            }
            isLock = false;
        }

        /// <summary>
        /// Pause toggle. It sets or clears isSuspend, which timer_FileLoop_Tick checks before any
        /// work, and swaps the caption between "暂停" and "继续". The timer keeps ticking during a
        /// pause, so clearing the flag resumes at the same fileIndex on the next tick.
        /// </summary>
        private void bt_Stop_Click(object sender, EventArgs e)
        {
            Button bt = sender as Button;
            if (bt.Text.CompareTo("暂停") == 0)
            {
                isSuspend = true;
                bt.Text = "继续";
            }
            else if (bt.Text.CompareTo("继续") == 0)
            {
                isSuspend = false;
                bt.Text = "暂停";
            }

        }

        /// <summary>
        /// After this the field is null; the next ShowDialog call creates a new form.
        /// </summary>
        private void m_BatchReplaceFrame_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_BatchReplaceFrame = null;
        }
        #endregion

        #region 函数
        /// <summary>
        /// Reads every frame of one open drawing into friInfo.frameInfos. Up to three searches run
        /// in turn under the document lock: "_GW" blocks when m_StandardAttMode is set, frame-sized
        /// blocks when m_AttBlockMode is set, and rectangles from polylines or lines when
        /// m_BulkMode is set. Each search appends its FrameReplaceInfo objects to allFrInfos, and
        /// m_AllLayout decides whether only the current space or every layout is searched. The
        /// method returns friInfo itself, or null after a message box when an exception escapes the
        /// per-entity catches.
        /// </summary>
        private FrameReplaceImportFileInfo GetImportFileInfo(FrameReplaceImportFileInfo friInfo, Document curDoc)
        {
            try
            {
                Database curDb = curDoc.Database;
                List<FrameReplaceInfo> allFrInfos = new List<FrameReplaceInfo>();
                using (curDoc.LockDocument())
                {
                    if (m_BatchReplaceFrame.m_StandardAttMode)
                    {
                        List<ObjectIdCollection> blockReferenceIdses = new List<ObjectIdCollection>();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            // Only block definitions whose name contains "_GW" are considered,
                            // with layout and anonymous records excluded.
                            // GetBlockReferenceIds(true, true) returns the direct references of
                            // each definition, and definitions without references are dropped.
                            BlockTable blkTb = curDb.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                            foreach (ObjectId blkRcId in blkTb)
                            {
                                BlockTableRecord blockTableRecord = blkRcId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                if (!blockTableRecord.Name.Contains("_GW"))
                                    continue;
                                if (!blockTableRecord.IsLayout && !blockTableRecord.IsAnonymous) // Not a Anonymous Block OR Layout Block.
                                {
                                    ObjectIdCollection blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, true);
                                    if (0 != blockReferenceIds.Count)
                                    {
                                        blockReferenceIdses.Add(blockReferenceIds);
                                    }
                                }
                            }
                            List<FrameReplaceInfo> preFRInfos = new List<FrameReplaceInfo>();
                            foreach (ObjectIdCollection item in blockReferenceIdses)
                            {
                                foreach (ObjectId objId in item)
                                {
                                    try
                                    {
                                        BlockReference blkRef = objId.GetObject(OpenMode.ForRead) as BlockReference;
                                        // With m_AllLayout off, a reference counts only when its
                                        // owner is the current space, so frames on other layouts
                                        // or nested inside other blocks are ignored.
                                        if (!m_BatchReplaceFrame.m_AllLayout && blkRef.BlockId != curDb.CurrentSpaceId)
                                            continue;
                                        // The owner record's LayoutId gives the layout name; model
                                        // space has a layout too, so references there get its
                                        // name. For a reference nested in a block definition the
                                        // owner has no layout, the lookup fails and the inner
                                        // catch skips it.
                                        BlockTableRecord layoutBtr = blkRef.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                        Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;//标准图框所在的图纸空间名称
                                        string layoutName = layoutOut.LayoutName;
                                        FrameReplaceInfo frInfo = new FrameReplaceInfo();
                                        frInfo.LayoutName = layoutName;
                                        Extents3d ext = blkRef.GeometricExtents;
                                        frInfo.InsertPt = blkRef.Position;
                                        frInfo.Scale = blkRef.ScaleFactors.X;
                                        // The block name is split on '_' and parts 1 and 2 are
                                        // taken as direction and size. For a name like P_Q_R_GW
                                        // this gives Direction "Q" and Size "R". A name with fewer
                                        // than three parts throws, and the inner catch skips that
                                        // reference.
                                        string[] frameName = blkRef.Name.Split('_');
                                        frInfo.Size = frameName[2];
                                        frInfo.Direction = frameName[1];
                                        // The handle of the existing block is kept so
                                        // FrameReplaceProcess can delete it after inserting the
                                        // replacement. The other searches store -1, and their old
                                        // frames are not deleted.
                                        frInfo.OldFrameHandle = blkRef.Handle.Value;
                                        // Every attribute is copied as tag and text for
                                        // InsertFrame to write back by matching tag. Code and Name
                                        // are built by appending the text of each attribute whose
                                        // tag contains the standard label from
                                        // GlobalData.FrameDefaultAttMge, so two matching tags give
                                        // both texts joined in attribute order.
                                        foreach (ObjectId attRefId in blkRef.AttributeCollection)
                                        {
                                            AttributeReference attRef = attRefId.GetObject(OpenMode.ForRead) as AttributeReference;
                                            MelleRia.Cad.Common.FrameAttribute addAtt = new MelleRia.Cad.Common.FrameAttribute();
                                            addAtt.attTag = attRef.Tag;
                                            addAtt.attValue = attRef.TextString;
                                            frInfo.FrameAttlst.Add(addAtt);
                                            //兼容字段换为标准后的读取方式
                                            if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")))
                                            {
                                                frInfo.Code += attRef.TextString;
                                            }
                                            if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))
                                            {
                                                frInfo.Name += attRef.TextString;
                                            }
                                        }
                                        // Picks a replacement template whose file name has the
                                        // same direction and size in parts 1 and 2. The loop does
                                        // not stop on a match, so the last fitting name in the
                                        // sorted m_UseFrames wins; with no match ReplaceType is
                                        // left as it was. A template name with fewer than three
                                        // parts throws and drops this frame.
                                        foreach (string item1 in m_BatchReplaceFrame.m_UseFrames)
                                        {
                                            frameName = item1.Split('_');
                                            string size = frameName[2];
                                            string direction = frameName[1];
                                            if (frInfo.Size.CompareTo(size) == 0 && frInfo.Direction.CompareTo(direction) == 0)
                                            {
                                                frInfo.ReplaceType = item1;
                                            }
                                        }
                                        frInfo.IsReplace = true;
                                        preFRInfos.Add(frInfo);
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                            // Regroups the frames by layout, keeping the order in which layouts
                            // first appear and the order within each layout. Example: frames on
                            // L2, L1, L2 come out as L2, L2, L1, so FrameReplaceProcess switches
                            // CTAB less often, since it switches only when the layout changes.
                            List<FrameReplaceInfo> frInfos = new List<FrameReplaceInfo>();
                            List<string> layoutNames = new List<string>();
                            foreach (FrameReplaceInfo friI in preFRInfos)
                            {
                                if (!(layoutNames.Contains(friI.LayoutName)))
                                {
                                    layoutNames.Add(friI.LayoutName);
                                }
                            }
                            foreach (string layoutName in layoutNames)
                            {
                                foreach (FrameReplaceInfo friI in preFRInfos)
                                {
                                    if (friI.LayoutName == layoutName)
                                    {
                                        frInfos.Add(friI);
                                    }
                                }
                            }
                            // Each enabled mode adds its frames to one shared list, so when
                            // several modes are on, the frames of every mode are kept.
                            allFrInfos.AddRange(frInfos);
                            friInfo.frameInfos = allFrInfos;
                        }
                    }
                    // InitTemplateInfos is called before BlockIsFrame or PolylineIsFrame is used
                    // by either of the two searches below.
                    if (m_BatchReplaceFrame.m_AttBlockMode || m_BatchReplaceFrame.m_BulkMode)
                    {
                        TemplateInfoManager.GetInstance().InitTemplateInfos();
                    }
                    if (m_BatchReplaceFrame.m_AttBlockMode)
                    {
                        // Unlike the "_GW" search, every named non-layout block definition is
                        // scanned. TemplateInfoManager.BlockIsFrame later decides which references
                        // are frames, from the extents passed to it.
                        List<ObjectIdCollection> blockReferenceIdses = new List<ObjectIdCollection>();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            BlockTable blkTb = curDb.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                            foreach (ObjectId blkRcId in blkTb)
                            {
                                BlockTableRecord blockTableRecord = blkRcId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                if (blockTableRecord.IsLayout || blockTableRecord.IsAnonymous) // Not a Anonymous Block OR Layout Block.
                                    continue;
                                ObjectIdCollection blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, true);
                                if (0 != blockReferenceIds.Count)
                                {
                                    blockReferenceIdses.Add(blockReferenceIds);
                                }
                            }
                        }
                        ObjectIdCollection usedIds = new ObjectIdCollection();
                        List<string> layoutNames = new List<string>();
                        List<string> layoutNames2 = new List<string>();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectIdCollection item in blockReferenceIdses)
                            {
                                foreach (ObjectId objId in item)
                                {
                                    BlockReference blkRef = objId.GetObject(OpenMode.ForRead) as BlockReference;
                                    if (!m_BatchReplaceFrame.m_AllLayout && blkRef.BlockId != curDb.CurrentSpaceId)
                                        continue;
                                    BlockTableRecord layoutBtr = blkRef.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    // References whose owner is not a layout, that is references
                                    // nested inside another block definition, are skipped here.
                                    if (!layoutBtr.IsLayout)
                                        continue;
                                    Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;//标准图框所在的图纸空间名称
                                    // layoutNames2 runs parallel to usedIds, with one layout name
                                    // per kept id, while layoutNames holds each name once. The
                                    // pair is used to regroup the ids by layout.
                                    layoutNames2.Add(layoutOut.LayoutName);
                                    if (!layoutNames.Contains(layoutOut.LayoutName)) { layoutNames.Add(layoutOut.LayoutName); }
                                    usedIds.Add(objId);
                                }
                            }
                        }
                        // Regroups the ids when frames lie on more than one layout, in first-seen
                        // layout order. Example: ids a on L1, b on L2 and c on L1 become a, c, b.
                        // With a single layout the order is already grouped.
                        if (layoutNames.Count > 1 && layoutNames.Count != 0)
                        {
                            ObjectIdCollection tempIds = new ObjectIdCollection();
                            for (int i = 0; i < layoutNames.Count; i++)
                            {
                                for (int j = 0; j < layoutNames2.Count; j++)
                                {
                                    if (layoutNames2[j] == layoutNames[i])
                                    {
                                        tempIds.Add(usedIds[j]);
                                    }
                                }
                            }
                            usedIds = tempIds;
                        }
                        List<long> SelectHandles = new List<long>();
                        List<FrameReplaceInfo> frInfos = new List<FrameReplaceInfo>();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId objId in usedIds)
                            {
                                try
                                {
                                    TemplateInfo tInfo = new TemplateInfo();
                                    BlockReference blkRef = objId.GetObject(OpenMode.ForRead) as BlockReference;
                                    BlockTableRecord layoutBtr = blkRef.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;//标准图框所在的图纸空间名称
                                    tInfo.layoutName = layoutOut.LayoutName;
                                    // GetBlockExt fills the extents, and the width and height are
                                    // divided by the X scale to get the unscaled size handed to
                                    // BlockIsFrame. For extents of 8400 by 5940 at scale 20 this
                                    // gives 420 by 297. The Y scale is not used.
                                    Extents3d ext = new Extents3d();
                                    TemplateInfoManager.GetInstance().GetBlockExt(blkRef, ref ext);
                                    double scale = blkRef.ScaleFactors.X;
                                    tInfo.scale = scale;
                                    tInfo.insertPtX = ext.MinPoint.X;
                                    tInfo.insertPtY = ext.MinPoint.Y;
                                    tInfo.width = (ext.MaxPoint.X - ext.MinPoint.X) / scale; //暂不考虑镜像插入
                                    tInfo.height = (ext.MaxPoint.Y - ext.MinPoint.Y) / scale;
                                    // tInfo.size is not set in this method, so its value below
                                    // comes from BlockIsFrame, which receives tInfo by reference.
                                    if (TemplateInfoManager.GetInstance().BlockIsFrame(ref tInfo))
                                    {
                                        FrameReplaceInfo frInfo = new FrameReplaceInfo();
                                        frInfo.OldFrameHandle = -1;
                                        frInfo.LayoutName = tInfo.layoutName;
                                        frInfo.Scale = tInfo.scale;
                                        // Frames that carry attributes keep them as tag and text.
                                        // Code and Name here are matched against fixed tag
                                        // substrings, not against the standard labels used by the
                                        // "_GW" search.
                                        if (blkRef.AttributeCollection.Count > 0)
                                        {
                                            foreach (ObjectId attId in blkRef.AttributeCollection)
                                            {
                                                AttributeReference attRef = attId.GetObject(OpenMode.ForRead) as AttributeReference;
                                                MelleRia.Cad.Common.FrameAttribute addInfo = new MelleRia.Cad.Common.FrameAttribute();
                                                addInfo.attTag = attRef.Tag;
                                                addInfo.attValue = attRef.TextString;
                                                frInfo.FrameAttlst.Add(addInfo);
                                                if (attRef.Tag.Contains("图号") || attRef.Tag.Contains("图纸编号")) { frInfo.Code += attRef.TextString; }
                                                if (attRef.Tag.Contains("图名") || attRef.Tag.Contains("图纸名称")) { frInfo.Name += attRef.TextString; }
                                            }
                                        }
                                        else//没属性的图框(属性化失败)
                                        {
                                            if (AttPickupPlanManage.m_CurTemplateDTO != null)
                                            {
                                                BackstageTemplateDTO btInfo = AttPickupPlanManage.m_CurTemplateDTO;

                                                List<BackstageTemplateAttDTO> btaInfos = DTOInfoMethod.GetBackstageTemplateAttJsonObject(btInfo.Info);
                                                if (btaInfos.Count == 0)
                                                    continue;
                                                // The boxes are selected through the editor, so CTAB
                                                // is first switched to the frame's layout when the
                                                // current space belongs to another layout.
                                                BlockTableRecord identrail2 = curDoc.Database.CurrentSpaceId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                                Layout reidentrail2 = identrail2.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                                string spaceLayoutName2 = reidentrail2.LayoutName;
                                                if (spaceLayoutName2 != tInfo.layoutName)
                                                {
                                                    Application.SetSystemVariable("CTAB", frInfo.LayoutName);
                                                }
                                                // Boxes are placed relative to pt0, the lower-right
                                                // corner: the lower-left extents point moved right
                                                // by width times scale. A box corner is pt0 plus
                                                // PositionX and PositionY times scale, and its size
                                                // is Width and Height times scale. Example: minimum
                                                // (0,0), width 420, scale 20, PositionX -50,
                                                // PositionY 10, Width 30 and Height 5 give a window
                                                // from (7400,200) to (8000,300).
                                                Point3d pt0 = new Point3d(tInfo.insertPtX, tInfo.insertPtY, 0) + new Vector3d(tInfo.width * tInfo.scale, 0, 0);
                                                Dictionary<string, string> attKeyVal = new Dictionary<string, string>();
                                                foreach (BackstageTemplateAttDTO item in btaInfos)
                                                {
                                                    Point3d pt1 = new Point3d(item.PositionX * tInfo.scale, item.PositionY * tInfo.scale, 0) + pt0.GetAsVector();
                                                    Point3d pt2 = pt1 + new Vector3d(item.Width * tInfo.scale, item.Height * tInfo.scale, 0);
                                                    TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, "Text") };
                                                    SelectionFilter filter = new SelectionFilter(values);
                                                    PromptSelectionResult selRes = curDoc.Editor.SelectWindow(pt1, pt2);
                                                    if (selRes == null || selRes.Status != PromptStatus.OK)
                                                        continue;
                                                    // Single-line text is read first and multiline text
                                                    // second, so for one box all DBText strings come
                                                    // before MText contents, each appended to the value
                                                    // under the box name. MText Contents keeps any
                                                    // inline format codes.
                                                    foreach (ObjectId curId in selRes.Value.GetObjectIds())
                                                    {
                                                        DBText curText = curTran.GetObject(curId, OpenMode.ForRead) as DBText;
                                                        if (null == curText)
                                                        {
                                                            continue;
                                                        }
                                                        if (!attKeyVal.ContainsKey(item.Name))
                                                        {
                                                            attKeyVal.Add(item.Name, curText.TextString);
                                                        }
                                                        else
                                                        {
                                                            attKeyVal[item.Name] += curText.TextString;
                                                        }
                                                    }
                                                    foreach (ObjectId curId in selRes.Value.GetObjectIds())
                                                    {
                                                        MText curMText = curTran.GetObject(curId, OpenMode.ForRead) as MText;
                                                        if (null == curMText)
                                                        {
                                                            continue;
                                                        }
                                                        if (!attKeyVal.ContainsKey(item.Name))
                                                        {
                                                            attKeyVal.Add(item.Name, curMText.Contents);
                                                        }
                                                        else
                                                        {
                                                            attKeyVal[item.Name] += curMText.Contents;
                                                        }
                                                    }
                                                }
                                                // The collected box texts become attributes named
                                                // after the template boxes. Code and Name use the
                                                // same fixed tag substrings as for real attributes.
                                                foreach (var item in attKeyVal)
                                                {
                                                    MelleRia.Cad.Common.FrameAttribute addInfo = new MelleRia.Cad.Common.FrameAttribute();
                                                    addInfo.attTag = item.Key;
                                                    addInfo.attValue = item.Value;
                                                    frInfo.FrameAttlst.Add(addInfo);
                                                    if (addInfo.attTag.Contains("图号") || addInfo.attTag.Contains("图纸编号")) { frInfo.Code += addInfo.attValue; }
                                                    if (addInfo.attTag.Contains("图名") || addInfo.attTag.Contains("图纸名称")) { frInfo.Name += addInfo.attValue; }
                                                }
                                            }
                                        }
                                        // The insert point is rewritten from the extents minimum
                                        // after BlockIsFrame, so the new frame goes to the
                                        // lower-left corner of the old one's extents rather than
                                        // to its insertion point.
                                        tInfo.insertPtX = ext.MinPoint.X;
                                        tInfo.insertPtY = ext.MinPoint.Y;
                                        string size = tInfo.size;
                                        // The size text marks orientation with <H> or <V>, which
                                        // sets Direction to one of two fixed strings. The markers
                                        // are then removed and '/' becomes '-'. Example: "X/Y<V>"
                                        // gives Size "X-Y" with the direction for <V>.
                                        if (size.Contains("<H>")) { frInfo.Direction = "横框"; }
                                        if (size.Contains("<V>")) { frInfo.Direction = "竖框"; }
                                        size = size.Replace("<H>", "");
                                        size = size.Replace("<V>", "");
                                        size = size.Replace("/", "-");
                                        frInfo.Size = size;
                                        frInfo.InsertPt = new Point3d(tInfo.insertPtX, tInfo.insertPtY, 0);
                                        frInfos.Add(frInfo);
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                            allFrInfos.AddRange(frInfos);
                            friInfo.frameInfos = allFrInfos;
                            curTran.Commit();
                        }
                    }
                    // Geometry search. Every handle from Editor.SelectAll is collected and used
                    // twice: first to find polyline frames, then, after removing what lies inside
                    // the frames found, to build outlines from loose lines.
                    if (m_BatchReplaceFrame.m_BulkMode)
                    {
                        List<long> frameHandles = new List<long>();
                        PromptSelectionResult curRes = curDoc.Editor.SelectAll();
                        if (curRes != null && curRes.Status == PromptStatus.OK)
                        {
                            using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                            {
                                foreach (ObjectId curId in curRes.Value.GetObjectIds())
                                {
                                    try
                                    {
                                        Entity ent = curTran.GetObject(curId, OpenMode.ForRead) as Entity;
                                        frameHandles.Add(ent.Handle.Value);
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                        List<string> layoutNames = new List<string>();
                        List<string> layoutNames2 = new List<string>();
                        ObjectIdCollection usedIds = new ObjectIdCollection();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            for (int i = 0; i < frameHandles.Count; i++)
                            {
                                try
                                {
                                    // Each handle is resolved again in this transaction; a handle
                                    // that does not resolve throws and the catch skips it.
                                    ObjectId curid = curDoc.Database.GetObjectId(false, new Handle(frameHandles[i]), 0);
                                    DBObject curObj = curid.GetObject(OpenMode.ForRead);
                                    Polyline curPl = curObj as Polyline;
                                    if (null == curPl)
                                        continue;
                                    // A polyline qualifies only with at most four vertices and
                                    // only straight segments; any arc segment rejects it. Neither
                                    // closure nor right angles are checked here, so the extents
                                    // judged by PolylineIsFrame decide.
                                    if (curPl.NumberOfVertices > 4)
                                        continue;
                                    bool isHave = false;
                                    for (int j = 0; j < curPl.NumberOfVertices; j++)
                                    {
                                        if (curPl.GetSegmentType(j) != SegmentType.Line)
                                        {
                                            isHave = true;
                                            break;
                                        }
                                    }
                                    if (isHave)
                                        continue;
                                    if (!m_BatchReplaceFrame.m_AllLayout && curPl.BlockId != curDb.CurrentSpaceId)
                                        continue;
                                    BlockTableRecord layoutBtr = curPl.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                    layoutNames2.Add(layoutOut.LayoutName);
                                    if (!layoutNames.Contains(layoutOut.LayoutName)) { layoutNames.Add(layoutOut.LayoutName); }
                                    usedIds.Add(curid);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        if (layoutNames.Count > 1 && layoutNames.Count != 0)
                        {
                            ObjectIdCollection tempIds = new ObjectIdCollection();
                            for (int i = 0; i < layoutNames.Count; i++)
                            {
                                for (int j = 0; j < layoutNames2.Count; j++)
                                {
                                    if (layoutNames2[j] == layoutNames[i])
                                    {
                                        tempIds.Add(usedIds[j]);
                                    }
                                }
                            }
                            usedIds = tempIds;
                        }
                        List<FrameReplaceInfo> frInfos = new List<FrameReplaceInfo>();
                        List<long> irFrInfos = new List<long>();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            for (int i = 0; i < usedIds.Count; i++)
                            {
                                try
                                {
                                    TemplateInfo tempInfo = new TemplateInfo();
                                    Polyline curPl = usedIds[i].GetObject(OpenMode.ForRead) as Polyline;
                                    BlockTableRecord identrail = curDb.CurrentSpaceId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout reidentrail = identrail.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                    string spaceLayoutName = reidentrail.LayoutName;
                                    BlockTableRecord layoutBtr = curPl.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                    tempInfo.layoutName = layoutOut.LayoutName;
                                    // As in the block search, CTAB is switched to the polyline's
                                    // layout so the box windows below are selected there.
                                    if (spaceLayoutName != tempInfo.layoutName)
                                    {
                                        Application.SetSystemVariable("CTAB", tempInfo.layoutName);
                                    }
                                    // The width and height here are the raw extents, not divided
                                    // by a scale. PolylineIsFrame receives them and supplies
                                    // tempInfo.scale and size, neither of which is set in this
                                    // method.
                                    Extents3d ext = curPl.GeometricExtents;
                                    tempInfo.width = ext.MaxPoint.X - ext.MinPoint.X;
                                    tempInfo.height = ext.MaxPoint.Y - ext.MinPoint.Y;
                                    tempInfo.insertPtX = ext.MinPoint.X;
                                    tempInfo.insertPtY = ext.MinPoint.Y;
                                    if (TemplateInfoManager.GetInstance().PolylineIsFrame(ref tempInfo))
                                    {
                                        FrameReplaceInfo frInfo = new FrameReplaceInfo();
                                        frInfo.OldFrameHandle = -1;
                                        frInfo.LayoutName = tempInfo.layoutName;
                                        frInfo.IsReplace = true;
                                        frInfo.InsertPt = new Point3d(tempInfo.insertPtX, tempInfo.insertPtY, 0);
                                        frInfo.Scale = tempInfo.scale;
                                        string size = tempInfo.size;
                                        if (size.Contains("<H>")) { frInfo.Direction = "横框"; }
                                        if (size.Contains("<V>")) { frInfo.Direction = "竖框"; }
                                        size = size.Replace("<H>", "");
                                        size = size.Replace("<V>", "");
                                        size = size.Replace("/", "-");
                                        frInfo.Size = size;
                                        // The attribute boxes come from
                                        // AttPickupPlanManage.m_CurTemplateDTO. Any exception
                                        // while reading them, including when no template is set,
                                        // drops this polyline through the catch below, and an
                                        // empty box list also skips it.
                                        BackstageTemplateDTO btInfo = AttPickupPlanManage.m_CurTemplateDTO;
                                        List<BackstageTemplateAttDTO> btaInfos = DTOInfoMethod.GetBackstageTemplateAttJsonObject(btInfo.Info);
                                        if (btaInfos.Count == 0)
                                            continue;
                                        Point3d pt0 = new Point3d(tempInfo.insertPtX, tempInfo.insertPtY, 0) + new Vector3d(tempInfo.width * tempInfo.scale, 0, 0);
                                        Dictionary<string, string> attKeyVal = new Dictionary<string, string>();
                                        foreach (BackstageTemplateAttDTO item in btaInfos)
                                        {
                                            Point3d pt1 = new Point3d(item.PositionX * tempInfo.scale, item.PositionY * tempInfo.scale, 0) + pt0.GetAsVector();
                                            Point3d pt2 = pt1 + new Vector3d(item.Width * tempInfo.scale, item.Height * tempInfo.scale, 0);
                                            TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, "Text") };
                                            SelectionFilter filter = new SelectionFilter(values);
                                            PromptSelectionResult selRes = curDoc.Editor.SelectWindow(pt1, pt2);
                                            if (selRes == null || selRes.Status != PromptStatus.OK)
                                                continue;
                                            foreach (ObjectId curId in selRes.Value.GetObjectIds())
                                            {
                                                DBText curText = curTran.GetObject(curId, OpenMode.ForRead) as DBText;
                                                if (null == curText)
                                                {
                                                    continue;
                                                }
                                                if (!attKeyVal.ContainsKey(item.Name))
                                                {
                                                    attKeyVal.Add(item.Name, curText.TextString);
                                                }
                                                else
                                                {
                                                    attKeyVal[item.Name] += curText.TextString;
                                                }
                                            }
                                            foreach (ObjectId curId in selRes.Value.GetObjectIds())
                                            {
                                                MText curMText = curTran.GetObject(curId, OpenMode.ForRead) as MText;
                                                if (null == curMText)
                                                {
                                                    continue;
                                                }
                                                if (!attKeyVal.ContainsKey(item.Name))
                                                {
                                                    attKeyVal.Add(item.Name, curMText.Contents);
                                                }
                                                else
                                                {
                                                    attKeyVal[item.Name] += curMText.Contents;
                                                }
                                            }
                                        }
                                        foreach (var item in attKeyVal)
                                        {
                                            MelleRia.Cad.Common.FrameAttribute addInfo = new MelleRia.Cad.Common.FrameAttribute();
                                            addInfo.attTag = item.Key;
                                            addInfo.attValue = item.Value;
                                            frInfo.FrameAttlst.Add(addInfo);
                                            if (addInfo.attTag.Contains("图号") || addInfo.attTag.Contains("图纸编号")) { frInfo.Code += addInfo.attValue; }
                                            if (addInfo.attTag.Contains("图名") || addInfo.attTag.Contains("图纸名称")) { frInfo.Name += addInfo.attValue; }
                                        }
                                        frInfos.Add(frInfo);
                                        // GetObjectIdBySeletc adds the handles of entities inside
                                        // the frame's extents to irFrInfos. Those handles are
                                        // removed from frameHandles below, so lines belonging to a
                                        // found frame are not used again to build another outline.
                                        TemplateInfoManager.GetInstance().GetObjectIdBySeletc(ext.MinPoint, ext.MaxPoint, ref irFrInfos);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // After this, frameHandles holds only entities outside every polyline
                        // frame found above, for the line pass.
                        foreach (long irInfo in irFrInfos)
                        {
                            frameHandles.Remove(irInfo);
                        }
                        // The layout lists are reused for the line pass, this time parallel to
                        // usedLines.
                        layoutNames.Clear();
                        layoutNames2.Clear();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            DBObjectCollection usedLines = new DBObjectCollection();
                            for (int i = 0; i < frameHandles.Count; i++)
                            {
                                try
                                {
                                    ObjectId curid = curDoc.Database.GetObjectId(false, new Handle(frameHandles[i]), 0);
                                    DBObject curObj = curid.GetObject(OpenMode.ForRead);
                                    Line curLine = curObj as Line;
                                    if (null == curLine)
                                        continue;
                                    if (!m_BatchReplaceFrame.m_AllLayout && curLine.BlockId != curDb.CurrentSpaceId)
                                        continue;
                                    // Only axis-parallel lines pass: Angle must be within tolMin
                                    // of 0, π/2, π or 3π/2. Example: a line from (0,0) to (0,100)
                                    // has angle π/2 and passes, while one at 45 degrees is
                                    // dropped.
                                    if (!(Math.Abs(curLine.Angle - (0.5 * Math.PI)) < tolMin || Math.Abs(curLine.Angle - Math.PI) < tolMin || Math.Abs(curLine.Angle - (1.5 * Math.PI)) < tolMin || curLine.Angle < tolMin))
                                        continue;
                                    BlockTableRecord layoutBtr = curLine.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                    layoutNames2.Add(layoutOut.LayoutName);
                                    if (!layoutNames.Contains(layoutOut.LayoutName)) { layoutNames.Add(layoutOut.LayoutName); }
                                    usedLines.Add(curLine);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Regroups the lines by layout in first-seen order, the same way the
                            // ids were regrouped above.
                            if (layoutNames.Count > 1 && layoutNames.Count != 0)
                            {
                                DBObjectCollection tempIds = new DBObjectCollection();
                                for (int i = 0; i < layoutNames.Count; i++)
                                {
                                    for (int j = 0; j < layoutNames2.Count; j++)
                                    {
                                        if (layoutNames2[j] == layoutNames[i])
                                        {
                                            tempIds.Add(usedLines[j]);
                                        }
                                    }
                                }
                                usedLines = tempIds;
                            }
                            // Lines shorter than a fifth of the longest kept line are dropped
                            // before tracing. Example: with a longest line of 600, anything under
                            // 120 is removed. The i-- after each removal keeps the index on the
                            // element that moved into the freed slot.
                            double value = double.MinValue;
                            for (int i = 0; i < usedLines.Count; i++)
                            {
                                Line curLine = usedLines[i] as Line;
                                if (curLine.Length > value)
                                    value = curLine.Length;
                            }
                            for (int i = 0; i < usedLines.Count; i++)
                            {
                                Line curLine = usedLines[i] as Line;
                                if (curLine.Length < (value / 5))
                                {
                                    usedLines.Remove(curLine);
                                    i--;
                                }
                            }
                            // Each pass takes the first remaining line and removes it. With --i
                            // followed by the loop's ++, the index stays at 0, so the loop runs
                            // until usedLines is empty. The line's extents then go through the
                            // same frame test and text reading as in the polyline search.
                            for (int i = 0; i < usedLines.Count; i++)
                            {
                                try
                                {
                                    Line curLine = usedLines[i] as Line;
                                    usedLines.Remove(curLine);
                                    --i;
                                    Point2d startPt = new Point2d(curLine.StartPoint.X, curLine.StartPoint.Y);
                                    Point2d endPt = new Point2d(curLine.EndPoint.X, curLine.EndPoint.Y);
                                    Polyline fPline = new Polyline();
                                    fPline.SetDatabaseDefaults();
                                    // Only the end point is added as the first vertex;
                                    // LineIteration receives the remaining lines and the polyline
                                    // by reference and extends the outline from there.
                                    fPline.AddVertexAt(fPline.NumberOfVertices, endPt, 0, 0, 0);
                                    TemplateInfoManager.GetInstance().LineIteration(usedLines, ref fPline);
                                    Extents3d plExt = fPline.GeometricExtents;
                                    TemplateInfo tempInfo = new TemplateInfo();
                                    BlockTableRecord identrail = curDb.CurrentSpaceId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout reidentrail = identrail.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                    string spaceLayoutName = reidentrail.LayoutName;
                                    BlockTableRecord layoutBtr = curLine.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                    Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                    tempInfo.layoutName = layoutOut.LayoutName;
                                    if (spaceLayoutName != tempInfo.layoutName)
                                    {
                                        Application.SetSystemVariable("CTAB", tempInfo.layoutName);
                                    }
                                    tempInfo.width = plExt.MaxPoint.X - plExt.MinPoint.X;
                                    tempInfo.height = plExt.MaxPoint.Y - plExt.MinPoint.Y;
                                    tempInfo.insertPtX = plExt.MinPoint.X;
                                    tempInfo.insertPtY = plExt.MinPoint.Y;
                                    if (TemplateInfoManager.GetInstance().PolylineIsFrame(ref tempInfo))
                                    {
                                        FrameReplaceInfo frInfo = new FrameReplaceInfo();
                                        frInfo.OldFrameHandle = -1;
                                        frInfo.LayoutName = tempInfo.layoutName;
                                        frInfo.IsReplace = true;
                                        frInfo.InsertPt = new Point3d(tempInfo.insertPtX, tempInfo.insertPtY, 0);
                                        frInfo.Scale = tempInfo.scale;
                                        string size = tempInfo.size;
                                        if (size.Contains("<H>")) { frInfo.Direction = "横框"; }
                                        if (size.Contains("<V>")) { frInfo.Direction = "竖框"; }
                                        size = size.Replace("<H>", "");
                                        size = size.Replace("<V>", "");
                                        size = size.Replace("/", "-");
                                        frInfo.Size = size;
                                        BackstageTemplateDTO btInfo = AttPickupPlanManage.m_CurTemplateDTO;
                                        List<BackstageTemplateAttDTO> btaInfos = DTOInfoMethod.GetBackstageTemplateAttJsonObject(btInfo.Info);
                                        if (btaInfos.Count == 0)
                                            continue;
                                        Point3d pt0 = new Point3d(tempInfo.insertPtX, tempInfo.insertPtY, 0) + new Vector3d(tempInfo.width * tempInfo.scale, 0, 0);
                                        Dictionary<string, string> attKeyVal = new Dictionary<string, string>();
                                        foreach (BackstageTemplateAttDTO item in btaInfos)
                                        {
                                            Point3d pt1 = new Point3d(item.PositionX * tempInfo.scale, item.PositionY * tempInfo.scale, 0) + pt0.GetAsVector();
                                            Point3d pt2 = pt1 + new Vector3d(item.Width * tempInfo.scale, item.Height * tempInfo.scale, 0);
                                            TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, "Text") };
                                            SelectionFilter filter = new SelectionFilter(values);
                                            PromptSelectionResult selRes = curDoc.Editor.SelectWindow(pt1, pt2);
                                            if (selRes == null || selRes.Status != PromptStatus.OK)
                                                continue;
                                            foreach (ObjectId curId in selRes.Value.GetObjectIds())
                                            {
                                                DBText curText = curTran.GetObject(curId, OpenMode.ForRead) as DBText;
                                                if (null == curText)
                                                {
                                                    continue;
                                                }
                                                if (!attKeyVal.ContainsKey(item.Name))
                                                {
                                                    attKeyVal.Add(item.Name, curText.TextString);
                                                }
                                                else
                                                {
                                                    attKeyVal[item.Name] += curText.TextString;
                                                }
                                            }
                                            foreach (ObjectId curId in selRes.Value.GetObjectIds())
                                            {
                                                MText curMText = curTran.GetObject(curId, OpenMode.ForRead) as MText;
                                                if (null == curMText)
                                                {
                                                    continue;
                                                }
                                                if (!attKeyVal.ContainsKey(item.Name))
                                                {
                                                    attKeyVal.Add(item.Name, curMText.Contents);
                                                }
                                                else
                                                {
                                                    attKeyVal[item.Name] += curMText.Contents;
                                                }
                                            }
                                        }
                                        foreach (var item in attKeyVal)
                                        {
                                            MelleRia.Cad.Common.FrameAttribute addInfo = new MelleRia.Cad.Common.FrameAttribute();
                                            addInfo.attTag = item.Key;
                                            addInfo.attValue = item.Value;
                                            frInfo.FrameAttlst.Add(addInfo);
                                            if (addInfo.attTag.Contains("图号") || addInfo.attTag.Contains("图纸编号")) { frInfo.Code += addInfo.attValue; }
                                            if (addInfo.attTag.Contains("图名") || addInfo.attTag.Contains("图纸名称")) { frInfo.Name += addInfo.attValue; }
                                        }
                                        frInfos.Add(frInfo);
                                        // irFrInfos is cleared first, so only handles inside this
                                        // outline are looked up. Each one that opens as a Line is
                                        // removed from usedLines, which keeps those lines from
                                        // starting another outline.
                                        irFrInfos.Clear();
                                        TemplateInfoManager.GetInstance().GetObjectIdBySeletc(plExt.MinPoint, plExt.MaxPoint, ref irFrInfos);
                                        foreach (long irInfo in irFrInfos)
                                        {
                                            ObjectId id = curDoc.Database.GetObjectId(false, new Handle(irInfo), 0);
                                            Line line = id.GetObject(OpenMode.ForRead) as Line;
                                            usedLines.Remove(line);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        allFrInfos.AddRange(frInfos);
                        friInfo.frameInfos = allFrInfos;
                    }
                }
                return friInfo;
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetImportFileInfo 异常：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Selection variant. Only the standard "_GW" search runs, over the given ids instead of
        /// the block table, and its result replaces friInfo.frameInfos instead of being appended.
        /// The block and geometry searches do not run even when their switches are on. It returns
        /// friInfo, or null after a message box.
        /// </summary>
        private FrameReplaceImportFileInfo GetImportFileInfo(FrameReplaceImportFileInfo friInfo, ObjectId[] selObjIds, Document curDoc)
        {
            try
            {
                Database curDb = curDoc.Database;
                using (curDoc.LockDocument())
                {
                    if (m_BatchReplaceFrame.m_StandardAttMode)
                    {
                        List<ObjectIdCollection> blockReferenceIdses = new List<ObjectIdCollection>();
                        using (Transaction curTran = curDb.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId objId in selObjIds)
                            {
                                // An object that is not a block reference gives null here and is
                                // skipped.
                                BlockReference blkRef = objId.GetObject(OpenMode.ForRead) as BlockReference;
                                if (blkRef == null || !blkRef.Name.Contains("_GW"))
                                    continue;
                                // Each selected reference is wrapped in its own collection, so the
                                // loop below has the same shape as in the whole-drawing search.
                                ObjectIdCollection blockReferenceIds = new ObjectIdCollection();
                                blockReferenceIds.Add(objId);
                                blockReferenceIdses.Add(blockReferenceIds);
                            }
                            List<FrameReplaceInfo> preFRInfos = new List<FrameReplaceInfo>();
                            foreach (ObjectIdCollection item in blockReferenceIdses)
                            {
                                foreach (ObjectId objId in item)
                                {
                                    try
                                    {
                                        BlockReference blkRef = objId.GetObject(OpenMode.ForRead) as BlockReference;
                                        // m_AllLayout still applies, so a selected frame outside
                                        // the current space is dropped unless that switch is on.
                                        if (!m_BatchReplaceFrame.m_AllLayout && blkRef.BlockId != curDb.CurrentSpaceId)
                                            continue;
                                        BlockTableRecord layoutBtr = blkRef.BlockId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                        Layout layoutOut = layoutBtr.LayoutId.GetObject(OpenMode.ForRead) as Layout;//标准图框所在的图纸空间名称
                                        string layoutName = layoutOut.LayoutName;
                                        FrameReplaceInfo frInfo = new FrameReplaceInfo();
                                        frInfo.LayoutName = layoutName;
                                        Extents3d ext = blkRef.GeometricExtents;
                                        frInfo.InsertPt = blkRef.Position;
                                        frInfo.Scale = blkRef.ScaleFactors.X;
                                        // As in the whole-drawing search, name parts 1 and 2 give
                                        // direction and size, and a shorter name drops the
                                        // reference through the inner catch.
                                        string[] frameName = blkRef.Name.Split('_');
                                        frInfo.Size = frameName[2];
                                        frInfo.Direction = frameName[1];
                                        frInfo.OldFrameHandle = blkRef.Handle.Value;
                                        foreach (ObjectId attRefId in blkRef.AttributeCollection)
                                        {
                                            AttributeReference attRef = attRefId.GetObject(OpenMode.ForRead) as AttributeReference;
                                            MelleRia.Cad.Common.FrameAttribute addAtt = new MelleRia.Cad.Common.FrameAttribute();
                                            addAtt.attTag = attRef.Tag;
                                            addAtt.attValue = attRef.TextString;
                                            frInfo.FrameAttlst.Add(addAtt);
                                            //兼容字段换为标准后的读取方式
                                            if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")))
                                            {
                                                frInfo.Code += attRef.TextString;
                                            }
                                            if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))
                                            {
                                                frInfo.Name += attRef.TextString;
                                            }
                                        }
                                        foreach (string item1 in m_BatchReplaceFrame.m_UseFrames)
                                        {
                                            frameName = item1.Split('_');
                                            string size = frameName[2];
                                            string direction = frameName[1];
                                            if (frInfo.Size.CompareTo(size) == 0 && frInfo.Direction.CompareTo(direction) == 0)
                                            {
                                                frInfo.ReplaceType = item1;
                                            }
                                        }
                                        frInfo.IsReplace = true;
                                        preFRInfos.Add(frInfo);
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                            // Same layout regrouping as in the whole-drawing search, in first-seen
                            // layout order.
                            List<FrameReplaceInfo> frInfos = new List<FrameReplaceInfo>();
                            List<string> layoutNames = new List<string>();
                            foreach (FrameReplaceInfo friI in preFRInfos)
                            {
                                if (!(layoutNames.Contains(friI.LayoutName)))
                                {
                                    layoutNames.Add(friI.LayoutName);
                                }
                            }
                            foreach (string layoutName in layoutNames)
                            {
                                foreach (FrameReplaceInfo friI in preFRInfos)
                                {
                                    if (friI.LayoutName == layoutName)
                                    {
                                        frInfos.Add(friI);
                                    }
                                }
                            }
                            friInfo.frameInfos = frInfos;
                        }
                    }
                }
                return friInfo;
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetImportFileInfo 异常：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds a new FrameReplaceInfo from the six cells in the order FrameReplaceInfoToRow
        /// writes them: layout, code, name, size, the replace flag and the template name. Only
        /// displayed values are read, so Direction, InsertPt, Scale, the handle and the attributes
        /// are not filled; the object in row.Tag holds those. Each cell must hold a value and cell
        /// 4 a bool, or the call throws.
        /// </summary>
        public FrameReplaceInfo RowToFrameReplaceInfo(DataGridViewRow row)
        {
            FrameReplaceInfo friInfo = new FrameReplaceInfo();
            if (row == null)
                return null;
            friInfo.LayoutName = row.Cells[0].Value.ToString();
            friInfo.Code = row.Cells[1].Value.ToString();
            friInfo.Name = row.Cells[2].Value.ToString();
            friInfo.Size = row.Cells[3].Value.ToString();
            friInfo.IsReplace = (bool)row.Cells[4].Value;
            friInfo.ReplaceType = row.Cells[5].Value.ToString();
            return friInfo;
        }

        /// <summary>
        /// Fills an empty row with cells 0 to 5 and stores friInfo itself in row.Tag, which is how
        /// the grid handlers write IsReplace and ReplaceType back to the file's frame list. The ref
        /// parameter is not reassigned; the row is changed in place.
        /// </summary>
        public void FrameReplaceInfoToRow(FrameReplaceInfo friInfo, ref DataGridViewRow row)
        {
            try
            {
                row.Tag = friInfo;
                DataGridViewTextBoxCell tbcLayoutName = new DataGridViewTextBoxCell();
                tbcLayoutName.Value = friInfo.LayoutName;
                row.Cells.Add(tbcLayoutName);
                DataGridViewTextBoxCell tbcCode = new DataGridViewTextBoxCell();
                tbcCode.Value = friInfo.Code;
                row.Cells.Add(tbcCode);
                DataGridViewTextBoxCell tbcName = new DataGridViewTextBoxCell();
                tbcName.Value = friInfo.Name;
                row.Cells.Add(tbcName);
                DataGridViewTextBoxCell tbcSize = new DataGridViewTextBoxCell();
                tbcSize.Value = friInfo.Size;
                row.Cells.Add(tbcSize);
                DataGridViewCheckBoxCell cbcValue = new DataGridViewCheckBoxCell();
                cbcValue.TrueValue = true;
                cbcValue.FalseValue = false;
                cbcValue.Value = friInfo.IsReplace;
                row.Cells.Add(cbcValue);
                string frameType = string.Empty;
                // The combo lists every name in m_UseFrames. When ReplaceType is empty, the
                // default is a name that contains both the size and the direction text, and it is
                // written back into friInfo. The loop keeps going, so the last such name in the
                // sorted list wins.
                DataGridViewComboBoxCell cbcGWType = new DataGridViewComboBoxCell();
                foreach (string item in m_BatchReplaceFrame.m_UseFrames)
                {
                    cbcGWType.Items.Add(item);
                    if (string.IsNullOrEmpty(friInfo.ReplaceType))
                    {
                        if (item.Contains(friInfo.Size) && item.Contains(friInfo.Direction))
                        {
                            frameType = item;
                            friInfo.ReplaceType = frameType;
                        }
                    }
                }
                cbcGWType.Value = friInfo.ReplaceType;
                row.Cells.Add(cbcGWType);
            }
            catch (Exception ex)
            {
                MessageBox.Show("FrameReplaceInfoToRow异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the frames of the active drawing from friFileInfo.frameInfos in list order.
        /// Before each frame, CTAB is switched when the current space's layout differs from the
        /// frame's, because InsertFrame adds the new block to the current space. Frames with
        /// IsReplace off are left alone. After an insert, a frame from the "_GW" search has its old
        /// block deleted by handle, while frames from the other searches carry -1 and keep their
        /// old geometry.
        /// </summary>
        public bool FrameReplaceProcess(FrameReplaceImportFileInfo friFileInfo)
        {
            try
            {
                Document curDoc = Application.DocumentManager.MdiActiveDocument;
                using (Transaction curTran = curDoc.Database.TransactionManager.StartTransaction())
                {
                    foreach (FrameReplaceInfo frInfo in friFileInfo.frameInfos)
                    {
                        string spaceLayoutName = string.Empty;
                        BlockTableRecord identrail = curDoc.Database.CurrentSpaceId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        Layout reidentrail = identrail.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                        spaceLayoutName = reidentrail.LayoutName;
                        if (spaceLayoutName != frInfo.LayoutName)
                        {
                            Application.SetSystemVariable("CTAB", frInfo.LayoutName);
                        }
                        if (frInfo.IsReplace)
                        {
                            InsertFrame(frInfo);
                            // An exception from InsertFrame leaves the loop and returns false
                            // after a message box, without reaching the outer Commit. A failed
                            // delete only moves on to the next frame.
                            try
                            {
                                if (frInfo.OldFrameHandle != -1)
                                {
                                    // GetObjectId with createIfNotFound false looks up the stored
                                    // handle, and id.IsValid is checked before CADBase.DelEnt is
                                    // called.
                                    ObjectId id = curDoc.Database.GetObjectId(false, new Handle(frInfo.OldFrameHandle), 0);
                                    if (id.IsValid)
                                    {
                                        CADBase.DelEnt(id, curDoc.Database);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                    }
                    curTran.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Inserts the chosen template as a block reference at the frame's InsertPt, scaled by
        /// frInfo.Scale in X and Y and by 1 in Z, then fills its attributes. The template file is
        /// the ReplaceType name inside the current frame type's Block folder. When the drawing has
        /// no block named after the file, the file is read into a side database and inserted under
        /// that name.
        /// </summary>
        private bool InsertFrame(FrameReplaceInfo frInfo)
        {
            try
            {
                string filePath = GlobalData.g_strDrawingTemplatePath + "local\\图框目录\\" + m_BatchReplaceFrame.cb_FrameType.Text + "\\Block\\" + frInfo.ReplaceType;
                Document curDoc = Application.DocumentManager.MdiActiveDocument;
                using (Transaction curTran = curDoc.Database.TransactionManager.StartTransaction())
                {
                    string symbol = Path.GetFileNameWithoutExtension(filePath);
                    BlockTable blktbl = curTran.GetObject(curDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // Has tests the name without suffix, so a template already inserted under its
                    // file name is not read from disk again.
                    if (!blktbl.Has(symbol))
                    {
                        using (Database blkDb = new Database(false, true))
                        {
                            // CloseInput(true) reads the whole template into memory before the
                            // side database is used. Database.Insert then copies its model space
                            // into a block definition named symbol.
                            blkDb.ReadDwgFile(filePath, System.IO.FileShare.Read, true, "");
                            blkDb.CloseInput(true);
                            curDoc.Database.Insert(symbol, blkDb, true);
                        }
                    }
                    // The reference is built on the record whose name has "_GW" appended, not on
                    // the one just checked. For a template T.dwg it looks up T_GW, so a block of
                    // that name must exist in the block table, or the indexer throws.
                    BlockTableRecord Tr = curTran.GetObject(blktbl[symbol + "_GW"], OpenMode.ForRead) as BlockTableRecord;
                    BlockReference insBlock = new BlockReference(frInfo.InsertPt, Tr.Id);
                    insBlock.ScaleFactors = new Scale3d(frInfo.Scale, frInfo.Scale, 1);
                    // CADBase.AddToCurrentSpace adds the reference, which is why
                    // FrameReplaceProcess sets CTAB first. The reference is then opened for write
                    // in this transaction so attributes can be appended.
                    ObjectId insBlockId = CADBase.AddToCurrentSpace(insBlock);
                    insBlock = curTran.GetObject(insBlockId, OpenMode.ForWrite) as BlockReference;
                    // Each attribute definition in the block record gets a new attribute
                    // reference, positioned by the insert's BlockTransform, appended to the
                    // reference and registered with the transaction.
                    foreach (ObjectId objId in Tr)
                    {
                        Entity ent = curTran.GetObject(objId, OpenMode.ForRead) as Entity;
                        if (ent is AttributeDefinition)
                        {
                            AttributeDefinition attDef = ent as AttributeDefinition;
                            AttributeReference attRef = new AttributeReference();
                            attRef.SetAttributeFromBlock(attDef, insBlock.BlockTransform);
                            insBlock.AttributeCollection.AppendAttribute(attRef);
                            curTran.AddNewlyCreatedDBObject(attRef, true);
                        }
                    }
                    // Attribute text is then copied from FrameAttlst by exact tag match; the first
                    // matching entry wins, and tags without a match keep the definition's default
                    // text. Frames read through template boxes carry the box names as tags, so
                    // only boxes named like the new block's tags carry over.
                    foreach (ObjectId objId in insBlock.AttributeCollection)
                    {
                        AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                        foreach (MelleRia.Cad.Common.FrameAttribute frAtt in frInfo.FrameAttlst)
                        {
                            if (frAtt.attTag == attRef.Tag)
                            {
                                attRef.UpgradeOpen();
                                attRef.TextString = frAtt.attValue;
                                attRef.DowngradeOpen();
                                break;
                            }
                        }
                    }
                    curTran.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Tolerance of 1e-10 radians for the axis-parallel line test in the geometry search.
        /// </summary>
        private double tolMin = Math.Pow(10, -10);
        private double tolMax = Math.Pow(10, 10);

        /// <summary>
        /// Files queued by the add buttons for the init and add timers. Each add replaces the list
        /// rather than appending to it.
        /// </summary>
        private List<FrameReplaceImportFileInfo> addImportFileInfos = null;
        /// <summary>
        /// Positions of the init and add timers in addImportFileInfos. The add buttons reset both
        /// to 0, and each tick's finally block advances them, so they end one past the count.
        /// </summary>
        private int initFileIndex = 0;
        private int addFileIndex = 0;
        /// <summary>
        /// Position of timer_FileLoop in lv_Files, reset by bt_Start_Click and when a batch ends.
        /// </summary>
        public int fileIndex = 0;
        /// <summary>
        /// Shared flag for the three timer handlers; a handler that finds it set returns at once.
        /// </summary>
        bool isLock = false;
        /// <summary>
        /// Pause flag set and cleared by bt_Stop_Click, and reset when a batch ends.
        /// </summary>
        bool isSuspend = false;
        #endregion
    }
}
