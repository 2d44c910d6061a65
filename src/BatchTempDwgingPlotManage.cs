/*
 * Runs a modeless ZWCAD dialog that batch-plots drawings. The user builds a list of DWG files, and
 * on adding each file its title-block frames are read from the saved file into a side database.
 * Each frame has a checked flag that the user can change. Pressing start enables a one-second
 * timer, and each tick plots the checked frames of one file to the chosen formats and optionally
 * merges the results into one PDF. The file list items carry ImportFileInfo objects in their Tag,
 * which the add, select, check and plot handlers all share. A lock flag and a pause flag govern
 * the timer loop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using System.IO;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 批量过程图打印
    /// </summary>
    public class BatchTempDwgingPlotManage
    {
        /// <summary>
        /// The dialog instance this manager drives; ShowDialog creates it and FormClosed sets it
        /// back to null.
        /// </summary>
        public BatchTempDwgingPlot m_BatchTempDwgingPlot = null;
        public PrjExplorer m_prjExplorer = null;
        public PrjExplorerElectricity m_prjExplorerEle = null;
        /// <summary>
        /// True while the frame list is being refilled, so that lv_Frames_ItemChecked ignores the
        /// Checked values being restored and does not write them back into isNeeds.
        /// </summary>
        bool isInit = true;
        /// <summary>
        /// Position in lv_Files of the next file the timer will plot; Start resets it to 0 and the
        /// tick advances it after each file, whether that file succeeded or failed.
        /// </summary>
        int fileIndex = 0;
        /// <summary>
        /// Format names passed to the plotter, rebuilt on every Start in the order PDF, PLT, DWF,
        /// TIF, whatever order the check boxes appear in.
        /// </summary>
        List<string> plotFileType = new List<string>();
        /// <summary>
        /// Output folder for the current run, always ending in a separator once Start has accepted
        /// it.
        /// </summary>
        string strTargetFolder = string.Empty;
        string strReport = string.Empty;
        /// <summary>
        /// Re-entrancy guard for the timer: a tick that arrives while an earlier tick is still
        /// working, for example while its message box is open, returns at once.
        /// </summary>
        bool isLock = false;
        /// <summary>
        /// Pause flag set by the Stop button; while true, ticks keep firing but skip all work, so
        /// fileIndex stays put and the run resumes at the same file.
        /// </summary>
        bool isStop = false;

        public BatchTempDwgingPlotManage()
        {

        }
        /// <summary>
        /// Stores the explorer reference; the batch logic in this class does not depend on which
        /// constructor was used.
        /// </summary>
        public BatchTempDwgingPlotManage(PrjExplorer prjExplorer)
        {
            m_prjExplorer = prjExplorer;
        }
        public BatchTempDwgingPlotManage(PrjExplorerElectricity prjExplorerEle)
        {
            m_prjExplorerEle = prjExplorerEle;
        }

        /// <summary>
        /// Creates a fresh dialog, attaches every handler, then shows it modeless, so this call
        /// returns while the dialog stays open. Returns false only when creating or showing the
        /// dialog throws.
        /// </summary>
        public bool ShowDialog()
        {
            try
            {
                m_BatchTempDwgingPlot = new BatchTempDwgingPlot();
                m_BatchTempDwgingPlot.Load += new EventHandler(m_BatchTempDwgingPlot_Load);
                m_BatchTempDwgingPlot.bt_AddLocal.Click += new EventHandler(bt_AddLocal_Click);
                m_BatchTempDwgingPlot.bt_AddCurrent.Click += new EventHandler(bt_AddCurrent_Click);
                m_BatchTempDwgingPlot.bt_Del.Click += new EventHandler(bt_Del_Click);
                m_BatchTempDwgingPlot.bt_Start.Click += new EventHandler(bt_Start_Click);
                m_BatchTempDwgingPlot.bt_Stop.Click += new EventHandler(bt_Stop_Click);
                m_BatchTempDwgingPlot.timer_FileLoop.Tick += new EventHandler(timer_FileLoop_Tick);
                m_BatchTempDwgingPlot.lv_Files.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(lv_Files_ItemSelectionChanged);
                m_BatchTempDwgingPlot.lv_Frames.ItemChecked += new ItemCheckedEventHandler(lv_Frames_ItemChecked);
                m_BatchTempDwgingPlot.FormClosed += new FormClosedEventHandler(m_BatchTempDwgingPlot_FormClosed);

                // Modeless display means CAD commands and document switching remain usable while
                // the batch runs from the timer.
                Application.ShowModelessDialog(m_BatchTempDwgingPlot);

                return true;
            }
            catch (System.Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// 批量过程图打印主窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_BatchTempDwgingPlot_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the reference lets a later ShowDialog start from a new form.
            m_BatchTempDwgingPlot = null;
        }
        /// <summary>
        /// 批量过程图打印主窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_BatchTempDwgingPlot_Load(object sender, EventArgs e)
        {
            // The bar runs from 0 to 100, and each finished file adds the step computed in Start.
            m_BatchTempDwgingPlot.pgBar_ModefiyPress.Maximum = 100;
            m_BatchTempDwgingPlot.pgBar_ModefiyPress.Value = 0;
            m_BatchTempDwgingPlot.bt_Stop.Enabled = false;
            if (GlobalData.CurUserDTO != null)
            {
                // Prefills the note text passed to every plot with the user name followed by a
                // timestamp ending in the submit wording; with no logged-in user the box keeps its
                // designer text.
                m_BatchTempDwgingPlot.tb_Notes.Text = GlobalData.CurUserDTO.UserName + DateTime.Now.ToString("yyyy年MM月dd日 HH时mm分ss秒提交");
            }
            // Merging into one PDF per drawing is on by default.
            m_BatchTempDwgingPlot.rbYes.Checked = true;
        }
        /// <summary>
        /// 添加本地图纸按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_AddLocal_Click(object sender, EventArgs e)
        {
            try
            {
                // Files are read into an off-screen Database rather than opened, so adding them
                // does not touch the editor's open documents.
                string[] files = null;
                OpenFileDialog op = new OpenFileDialog();
                op.Filter = "图纸|*.dwg;";
                op.Multiselect = true;
                if (DialogResult.OK == op.ShowDialog())
                {
                    files = op.FileNames;
                }
                else
                    return;
                if (files.Length == 0)
                    return;
                // The whole list is rebuilt from the existing item tags plus the new files, which
                // keeps earlier entries and their checked frames intact.
                List<ImportFileInfo> importFiles = new List<ImportFileInfo>();
                //获取之前列表中文件名
                foreach (ListViewItem item in m_BatchTempDwgingPlot.lv_Files.Items)
                {
                    ImportFileInfo importFile = item.Tag as ImportFileInfo;
                    importFiles.Add(importFile);
                }
                foreach (string str in files)
                {
                    ImportFileInfo importFile = new ImportFileInfo();
                    importFile.fileType = "本地导入";//本地导入
                    importFile.filePath = str;
                    //是否已经添加
                    bool isAdd = false;
                    foreach (ImportFileInfo otherFile in importFiles)
                    {
                        if (otherFile.Compare(importFile))
                        {
                            isAdd = true;
                        }
                    }
                    if (!isAdd)
                    {
                        importFiles.Add(importFile);
                        //读取文件对应的图框信息
                        using (Database db = new Database())
                        {
                            // Reads the saved file on disk; CloseInput(true) loads everything so
                            // the file handle can be released before the database is disposed.
                            db.ReadDwgFile(importFile.filePath, FileOpenMode.OpenForReadAndWriteShare, true, "");
                            db.CloseInput(true);
                            // Frames are grouped per layout name; each ObjectId points at a
                            // title-block reference.
                            Dictionary<string, List<ObjectId>> layoutFrameInfos = CADBase.GetAllLayoutFrameID(db);
                            foreach (KeyValuePair<string, List<ObjectId>> kp in layoutFrameInfos)
                            {
                                foreach (ObjectId oid in kp.Value)
                                {
                                    FrameAttributGroup attGroup = null;
                                    FrameAttributTraverse att = new FrameAttributTraverse();
                                    attGroup = att.GetAttributesGroup(oid, db);
                                    // The handle value is what later identifies the frame, both
                                    // when matching check-box changes and when the plotter is
                                    // given new Handle(frame.handleValue) in the document it
                                    // opens.
                                    attGroup.blockId = oid.OldIdPtr.ToInt64();
                                    attGroup.handleValue = oid.Handle.Value;
                                    attGroup.layoutName = kp.Key;
                                    attGroup.fileName = importFile.filePath;
                                    importFile.frameInfos.Add(attGroup);
                                    // isNeeds is kept parallel to frameInfos: entry i says whether
                                    // frame i will be plotted, and every frame starts checked.
                                    importFile.isNeeds.Add(true);
                                }
                            }
                        }
                    }
                }

                // Clearing and refilling inside BeginUpdate/EndUpdate avoids a redraw per item.
                m_BatchTempDwgingPlot.lv_Files.BeginUpdate();
                m_BatchTempDwgingPlot.lv_Files.Items.Clear();
                foreach (ImportFileInfo file in importFiles)
                {
                    ListViewItem item = new ListViewItem(System.IO.Path.GetFileNameWithoutExtension(file.filePath));
                    item.Tag = file;
                    item.SubItems.Add(file.fileType);
                    item.SubItems.Add(file.filePath);
                    m_BatchTempDwgingPlot.lv_Files.Items.Add(item);
                }
                m_BatchTempDwgingPlot.lv_Files.EndUpdate();
                if (m_BatchTempDwgingPlot.lv_Files.Items.Count > 0)
                {
                    // Selecting the first item raises ItemSelectionChanged, which fills the frame
                    // list for that file.
                    m_BatchTempDwgingPlot.lv_Files.Items[0].Selected = true;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, such as an unreadable DWG, aborts the whole add, and the list is
                // not rebuilt, so none of the files chosen in this dialog are listed.
                MessageBox.Show("添加失败：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        /// <summary>
        /// 添加当前文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_AddCurrent_Click(object sender, EventArgs e)
        {
            try
            {
                List<ImportFileInfo> importFiles = new List<ImportFileInfo>();
                //获取之前列表中文件名
                foreach (ListViewItem item in m_BatchTempDwgingPlot.lv_Files.Items)
                {
                    importFiles.Add(item.Tag as ImportFileInfo);
                }
                // With no active document the click does nothing.
                Document curDocument = Application.DocumentManager.MdiActiveDocument;
                if (curDocument == null)
                    return;
                else
                {
                    // A drawing that has never been saved has a name that is not an existing file,
                    // and the frames are read from disk, so it is refused. Unsaved edits in a
                    // saved drawing are likewise not seen.
                    if (!File.Exists(curDocument.Name))
                    {
                        MessageBox.Show("请先保存当前文档再进行过程图打印！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                ImportFileInfo importFile = new ImportFileInfo();
                importFile.filePath = curDocument.Name;
                #region 判断文档路径是否包括设计区和成品区
                // The type shown in the list comes from the path: a path containing the
                // design-area folder name is tagged as such, otherwise the finished-product area,
                // otherwise local import.
                if (curDocument.Name.Contains("设计区"))
                {
                    importFile.fileType = "设计区";
                }
                else if (curDocument.Name.Contains("成品区"))
                {
                    importFile.fileType = "成品区";
                }
                else
                {
                    importFile.fileType = "本地导入"; //当前文档
                }
                #endregion

                //是否已经添加
                bool isAdd = false;
                foreach (ImportFileInfo otherFile in importFiles)
                {
                    if (otherFile.Compare(importFile))
                    {
                        isAdd = true;
                    }
                }
                if (!isAdd)
                {
                    importFiles.Add(importFile);
                    //读取文件对应的图框信息
                    using (Database db = new Database())
                    {
                        // Same disk read as the local-add path, here through the FileShare
                        // overload so the file already open in the editor can be read.
                        db.ReadDwgFile(importFile.filePath, FileShare.ReadWrite, true, "");
                        db.CloseInput(true);
                        Dictionary<string, List<ObjectId>> layoutFrameInfos = CADBase.GetAllLayoutFrameID(db);
                        foreach (KeyValuePair<string, List<ObjectId>> kp in layoutFrameInfos)
                        {
                            foreach (ObjectId oid in kp.Value)
                            {
                                FrameAttributGroup attGroup = null;
                                FrameAttributTraverse att = new FrameAttributTraverse();
                                attGroup = att.GetAttributesGroup(oid, db);
                                attGroup.blockId = oid.OldIdPtr.ToInt64();
                                attGroup.handleValue = oid.Handle.Value;
                                attGroup.layoutName = kp.Key;
                                attGroup.fileName = importFile.filePath;
                                importFile.frameInfos.Add(attGroup);
                                importFile.isNeeds.Add(true);
                            }
                        }
                    }
                }
                m_BatchTempDwgingPlot.lv_Files.BeginUpdate();
                m_BatchTempDwgingPlot.lv_Files.Items.Clear();
                foreach (ImportFileInfo file in importFiles)
                {
                    ListViewItem item = new ListViewItem(System.IO.Path.GetFileNameWithoutExtension(file.filePath));
                    item.Tag = file;
                    item.SubItems.Add(file.fileType);
                    item.SubItems.Add(file.filePath);
                    m_BatchTempDwgingPlot.lv_Files.Items.Add(item);
                }
                m_BatchTempDwgingPlot.lv_Files.EndUpdate();
                if (m_BatchTempDwgingPlot.lv_Files.Items.Count > 0)
                {
                    m_BatchTempDwgingPlot.lv_Files.Items[0].Selected = true;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("添加失败：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }
        /// <summary>
        /// 删除选中的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Del_Click(object sender, EventArgs e)
        {
            // Removes every selected entry together with its frame data; the frames are not kept
            // anywhere else.
            try
            {
                m_BatchTempDwgingPlot.lv_Files.BeginUpdate();
                foreach (ListViewItem item in m_BatchTempDwgingPlot.lv_Files.Items)
                {
                    if (item.Selected)
                    {
                        item.Remove();
                    }
                }
                m_BatchTempDwgingPlot.lv_Files.EndUpdate();
                // Selecting the first remaining item refreshes the frame list; with none left, the
                // frame list is emptied by hand because no selection event will fire.
                if (m_BatchTempDwgingPlot.lv_Files.Items.Count > 0)
                {
                    m_BatchTempDwgingPlot.lv_Files.Items[0].Selected = true;
                }
                else
                {
                    m_BatchTempDwgingPlot.lv_Frames.BeginUpdate();
                    m_BatchTempDwgingPlot.lv_Frames.Items.Clear();
                    m_BatchTempDwgingPlot.lv_Frames.EndUpdate();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("删除失败：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        /// <summary>
        /// 选择的文件改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lv_Files_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // The handler runs for both selection and deselection and uses e.Item in both
                // cases, so the frame list always shows the file whose state changed last.
                isInit = true;
                m_BatchTempDwgingPlot.lv_Frames.BeginUpdate();
                m_BatchTempDwgingPlot.lv_Frames.Items.Clear();
                // index walks frameInfos in step with isNeeds so each row gets its own stored
                // checked state.
                int index = 0;
                ImportFileInfo importFile = e.Item.Tag as ImportFileInfo;
                foreach (FrameAttributGroup frame in importFile.frameInfos)
                {
                    string code = string.Empty;
                    string name = string.Empty;
                    string size = frame.size;
                    foreach (FrameAttribute att in frame.frameAttlst)
                    {
                        // The code column takes the value of the attribute whose tag equals the
                        // configured drawing-code label; if several match, the last one wins.
                        if (att.attTag == GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode"))
                        {
                            code = att.attValue;
                        }
                        // The name column joins the values of every attribute whose tag contains
                        // the drawing-name label, in list order: values "A" and "B" give "AB",
                        // which combines a name split over several attributes.
                        if (att.attTag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))
                        {
                            name = name + att.attValue;
                        }
                    }
                    ListViewItem item = new ListViewItem(frame.layoutName);
                    item.SubItems.Add(code);
                    item.SubItems.Add(name);
                    item.SubItems.Add(size);
                    item.Tag = frame;
                    // Setting Checked raises ItemChecked, which isInit suppresses until the refill
                    // ends.
                    item.Checked = importFile.isNeeds[index];
                    m_BatchTempDwgingPlot.lv_Frames.Items.Add(item);
                    index++;
                }
                m_BatchTempDwgingPlot.lv_Frames.EndUpdate();
                isInit = false;
            }
            catch (System.Exception ex)
            {
                // isInit is also cleared on failure so later check-box clicks are not ignored
                // forever.
                isInit = false;
            }
        }
        /// <summary>
        /// 图框列表勾选状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lv_Frames_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Changes made while refilling, or with no file selected, are not saved, since there
            // is no file to write them to.
            if (isInit || m_BatchTempDwgingPlot.lv_Files.SelectedItems.Count == 0)
                return;
            FrameAttributGroup frame = e.Item.Tag as FrameAttributGroup;
            ImportFileInfo importFile = m_BatchTempDwgingPlot.lv_Files.SelectedItems[0].Tag as ImportFileInfo;

            // The row is matched back to its frame by handle value, not by row position; a file
            // with frames at handles 0x2A and 0x3F, where the 0x3F row is unchecked, sets
            // isNeeds[1] to false.
            for (int i = 0; i < importFile.frameInfos.Count; i++)
            {
                if (importFile.frameInfos[i].handleValue == frame.handleValue)
                {
                    importFile.isNeeds[i] = e.Item.Checked;
                }
            }
        }
        /// <summary>
        /// 启动过程图打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Start_Click(object sender, EventArgs e)
        {
            // With an empty list both Start and the terminate click do nothing.
            if (m_BatchTempDwgingPlot.lv_Files.Items.Count < 1)
            {
                return;
            }
            else
            {
                if (!m_BatchTempDwgingPlot.ck_PDF.Checked && !m_BatchTempDwgingPlot.ck_PLT.Checked
                    && !m_BatchTempDwgingPlot.ck_TIF.Checked && !m_BatchTempDwgingPlot.ck_DWF.Checked)
                {
                    MessageBox.Show("未勾选文件格式");
                    return;
                }
                // The list of formats is rebuilt from the check boxes on every click, so a change
                // between runs takes effect on the next run.
                plotFileType.Clear();
                if (m_BatchTempDwgingPlot.ck_PDF.Checked)
                {
                    plotFileType.Add("PDF");
                }
                if (m_BatchTempDwgingPlot.ck_PLT.Checked)
                {
                    plotFileType.Add("PLT");
                }
                if (m_BatchTempDwgingPlot.ck_DWF.Checked)
                {
                    plotFileType.Add("DWF");
                }
                if (m_BatchTempDwgingPlot.ck_TIF.Checked)
                {
                    plotFileType.Add("TIF");
                }
                strTargetFolder = m_BatchTempDwgingPlot.tb_Folder.Text;
                // An empty or nonexistent path stops the run; the folder is not created here.
                if (!Directory.Exists(strTargetFolder))
                {
                    MessageBox.Show("输出路径未选择!");
                    return;
                }
                // Output file names are appended to the folder, so a typed folder gets its separator.
                if (!strTargetFolder.EndsWith("\\") && !strTargetFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    strTargetFolder += "\\";
                // These resets run before the button text is checked, so a terminate click also
                // rewinds to the first file and zeroes the bar.
                fileIndex = 0;
                m_BatchTempDwgingPlot.pgBar_ModefiyPress.Value = 0;
                // Integer division: 3 files give a step of 33, so the bar reaches 99 after the
                // last file, and with over 100 files the step is 0; the end-of-run code sets the
                // bar to Maximum to finish it.
                m_BatchTempDwgingPlot.pgBar_ModefiyPress.Step = 100 / m_BatchTempDwgingPlot.lv_Files.Items.Count;
                m_BatchTempDwgingPlot.timer_FileLoop.Interval = 1000;//1秒启动
                Button curButton = sender as Button;
                // The same button starts and terminates, and its text is the state: "启动" starts
                // the timer, "终止" stops it without touching the pause flag.
                if (curButton.Text.CompareTo("启动") == 0)
                {
                    m_BatchTempDwgingPlot.timer_FileLoop.Enabled = true;
                    m_BatchTempDwgingPlot.timer_FileLoop.Start();
                    curButton.Text = "终止";
                }
                else if (curButton.Text.CompareTo("终止") == 0)
                {
                    m_BatchTempDwgingPlot.timer_FileLoop.Stop();
                    curButton.Text = "启动";
                }
            }
        }
        /// <summary>
        /// 文件循环事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_FileLoop_Tick(object sender, EventArgs e)
        {
            // Ticks keep firing every second while a file is plotting, because message boxes and
            // document operations let queued timer messages run; the lock makes such ticks return
            // at once.
            if (isLock)
            {
                return;
            }
            isLock = true;
            if (!isStop)
            {
                // Pause becomes available only once a file is actually being processed.
                m_BatchTempDwgingPlot.bt_Stop.Enabled = true;
                try
                {
                    // Selecting the current file shows its frames in the list while it plots.
                    m_BatchTempDwgingPlot.lv_Files.Items[fileIndex].Selected = true;
                    ImportFileInfo fileInfo = m_BatchTempDwgingPlot.lv_Files.Items[fileIndex].Tag as ImportFileInfo;
                    Document needDoc = CADBase.IsDwgOpen(fileInfo.filePath);
                    // Remembers whether the user had the drawing open, so the close at the end
                    // leaves such a drawing open.
                    bool wasOpen = needDoc != null;
                    if (needDoc != null)
                    {
                        // An open drawing with a non-null resultInfo is refused with a
                        // please-close message; otherwise the open document is made active and
                        // plotted as it stands.
                        if (fileInfo.resultInfo != null)
                        {
                            string str = string.Format("{0}已打开！请先关闭！", Path.GetFileNameWithoutExtension(fileInfo.filePath));
                            throw new System.Exception(str);
                        }
                        CADBase.ActiveDocment(needDoc);
                    }
                    else
                    {
                        needDoc = CADBase.OpenDwg(fileInfo.filePath, false);
                    }

                    #region I2Q4P4:过程图批量打印,打前先保证图层是开启的 2014-03-28
                    using (needDoc.LockDocument())
                    {
                        // Every layer named in the '@'-separated setting is switched on in the
                        // document before plotting.
                        string[] split = GlobalData.SpiltHandleLayer.Split('@');
                        foreach (string layername in split)
                        {
                            CADBase.SetLayerIsoff(layername, false, needDoc.Database);
                        }
                    }
                    #endregion
                    List<string> pdfList = new List<string>();
                    //开始过程图打印
                    int index = 0;
                    // index stays aligned with isNeeds on both paths: skipped frames advance it
                    // before continue, plotted ones at the end of the loop.
                    foreach (FrameAttributGroup frame in fileInfo.frameInfos)
                    {
                        if (!fileInfo.isNeeds[index])
                        {
                            index++;
                            continue;
                        }
                        // The frame's layout is made current through CTAB under a document lock
                        // before plotting, since a frame is plotted from its own layout.
                        LayoutManager layoutManager = LayoutManager.Current;
                        //如果不是当前布局，则激活该布局
                        if (layoutManager.CurrentLayout.CompareTo(frame.layoutName) != 0)
                        {
                            using (needDoc.LockDocument())
                            {
                                Application.SetSystemVariable("CTAB", frame.layoutName);
                            }
                        }
                        DrawingPlot dPlot = new DrawingPlot();

                        MelleRia.Common.Base.DTO.ResultDrawingDTO dto = null;
                        // Barcode and QR code are stamped only when a cached result record exists
                        // for this drawing path and the matching global setting is "是".
                        dto = MelleRia.Common.Base.Tools.CacheTool.ResultGetByFilePath(needDoc.Name);
                        if (dto != null)
                        {
                            if (GlobalData.IsBarcode.CompareTo("是") == 0)
                            {
                                string[] resultdtoids = { dto.ID };
                                List<string> resultBarCode = MelleRia.Cad.DataInteraction.ServerProjectData.GetResultBarCode(resultdtoids);
                                // The service must return exactly one barcode for the one ID
                                // requested; anything else aborts this file.
                                if (resultBarCode == null || resultBarCode.Count != resultdtoids.Length)
                                {
                                    throw new System.Exception("条码获取失败!");
                                }
                                dPlot.SetBarcode(resultBarCode[0]);
                            }
                            if (GlobalData.IsQRcode.CompareTo("是") == 0)
                            {
                                // The QR image is expected in the sign-image root, named by the
                                // result ID with a .bmp extension.
                                string borderQRCodePath = GlobalData.g_strSignImageRootPath + "\\" + dto.ID + ".bmp";
                                // The global table caches ID-to-path pairs, so each result's image
                                // is looked up or downloaded once per session.
                                if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(dto.ID))
                                {
                                    string qRCodePath = string.Empty;
                                    if (!System.IO.File.Exists(borderQRCodePath))
                                    {
                                        // Downloads only when no local image exists; a returned
                                        // path that is not a file aborts this file.
                                        qRCodePath = MelleRia.Cad.DataInteraction.ServerProjectData.DownloadQRcodeImg(dto.ID, GlobalData.g_strSignImageRootPath);
                                        if (!System.IO.File.Exists(qRCodePath))
                                        {
                                            throw new System.Exception("二维码获取失败!");
                                        }
                                    }
                                    else
                                    {
                                        qRCodePath = GlobalData.g_strSignImageRootPath + "\\" + dto.ID + ".bmp";
                                    }
                                    GlobalData.g_HashTbl_SignImageResultIDAndPath.Add(dto.ID, qRCodePath);
                                }
                                QRCodeInfo qRCodeInfo = new QRCodeInfo();
                                qRCodeInfo.Name = dto.ID;
                                // The plot info always uses the path built from the root and ID,
                                // not the value stored in the cache table.
                                qRCodeInfo.LocalPath = borderQRCodePath;
                                dPlot.SetQRCodeInfo(qRCodeInfo);
                            }
                        }
                        // Plots one frame, located by its handle in the opened document, in every
                        // selected format, with the note text; only a returned path that exists is
                        // collected for merging.
                        string stf = dPlot.TempDrawingSelectPlotProcess(strTargetFolder, plotFileType, needDoc, new Handle(frame.handleValue), m_BatchTempDwgingPlot.tb_Notes.Text, fileInfo);
                        if (File.Exists(stf))
                        {
                            pdfList.Add(stf);
                        }
                        index++;
                    }
                    #region 问题单号：I2Q4P4
                    //批量工程图打印添加是否同时出合并文件,创建pdf合并文件
                    if (m_BatchTempDwgingPlot.rbYes.Checked)
                    {
                        string strFile = System.IO.Path.GetFileNameWithoutExtension(fileInfo.filePath);
                        MelleRia.Common.Base.DTO.ResultDrawingDTO dto = null;
                        dto = MelleRia.Common.Base.Tools.CacheTool.ResultGetByFilePath(fileInfo.filePath);
                        if (dto != null)
                        {
                            strFile = dto.Name;
                        }
                        //合并成为一个PDF文件
                        string mergePdfPath = Path.Combine(strTargetFolder, strFile + ".pdf");
                        PdfOperate pdfOperate = new PdfOperate();
                        // Merges the collected outputs in frame order into the one file.
                        pdfOperate.MergePDFFilesToMultiple(pdfList, mergePdfPath);
                    }
                    #endregion
                    // The drawing is closed without saving, so the layer and layout changes made
                    // for plotting are not written back. A drawing that was already open before
                    // the batch is left open.
                    if (!wasOpen)
                    {
                        needDoc.CloseAndDiscard();
                    }
                    // Reached only when the file finished without an exception, so failed files do
                    // not advance the bar.
                    m_BatchTempDwgingPlot.pgBar_ModefiyPress.Value += m_BatchTempDwgingPlot.pgBar_ModefiyPress.Step;
                }
                catch (System.Exception error)
                {
                    // A failure skips the rest of this file, including its merge and close, and
                    // the loop still moves on to the next file.
                    MessageBox.Show("批量打印文件异常：" + error.Message);
                }
                // Advancing outside the try means one bad file never stalls the timer on the same
                // index.
                fileIndex++;
                // After the last file the run ends: timer stopped, bar full, index rewound and
                // both buttons reset for the next run.
                if (fileIndex >= m_BatchTempDwgingPlot.lv_Files.Items.Count)
                {
                    m_BatchTempDwgingPlot.timer_FileLoop.Stop();
                    m_BatchTempDwgingPlot.pgBar_ModefiyPress.Value = m_BatchTempDwgingPlot.pgBar_ModefiyPress.Maximum;
                    fileIndex = 0;
                    m_BatchTempDwgingPlot.bt_Start.Text = "启动";
                    m_BatchTempDwgingPlot.bt_Stop.Text = "暂停";
                    // Pause is cleared so the next run does not start paused.
                    isStop = false;
                    m_BatchTempDwgingPlot.bt_Stop.Enabled = false;
                    // strReport is shown in place of the default completion message when it is not
                    // empty.
                    if (!string.IsNullOrEmpty(strReport))
                    {
                        MessageBox.Show(strReport);
                    }
                    else
                    {
                        MessageBox.Show("过程图打印完毕！");
                    }
                }
            }
            // Released on every path, paused or not, so the next tick can run.
            isLock = false;
        }

        /// <summary>
        /// 终止过程图打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Stop_Click(object sender, EventArgs e)
        {
            // The button toggles on its text: "暂停" sets the pause flag and changes to "继续", and
            // "继续" clears it and changes back; other text does nothing.
            Button curButton = sender as Button;
            if (curButton.Text.CompareTo("暂停") == 0)
            {
                isStop = true;
                curButton.Text = "继续";
            }
            else if (curButton.Text.CompareTo("继续") == 0)
            {
                isStop = false;
                curButton.Text = "暂停";
            }
        }
    }
}
