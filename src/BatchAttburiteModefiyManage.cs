/*
 * Batch-edits attribute values on drawing-frame block references across a list of DWG files, from
 * a modeless CAD dialog. Adding files reads each DWG into a side database and stores one attribute
 * group per frame block, with a parallel list of check flags. The file and frame lists let the
 * user choose which frames take part. Start gathers the checked frames for a modal edit form, and
 * on OK a timer handles one file per tick: it opens or activates the drawing, rewrites matching
 * attributes, saves it, closes it and, for some file types, uploads it. DrawingInfoExtract reads a
 * DWG without opening it as a document; call OpenFile before its getters and CloseFile afterwards.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using System.IO;
using Forms = System.Windows.Forms;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 图框属性批量修改管理类
    /// </summary>
    public class BatchAttburiteModefiyManage
    {
        /// <summary>
        /// The modal edit form is kept after it closes, because every timer tick reads the
        /// tag/value rows from its DgvAttrModify data source.
        /// </summary>
        public BatchAttModifyForm BatchAttModify;

        /// <summary>
        /// A new instance is built and wired on each ShowDialog call, and the field is set back to
        /// null when the form closes.
        /// </summary>
        public BatchAttburiteModefiy m_BatchAttModefiy = null;
        public PrjExplorer m_prjExplorer = null;
        public PrjExplorerElectricity m_prjExplorerEle = null;
        /// <summary>
        /// True while lv_Frames is being refilled, so any ItemChecked events raised during the fill
        /// do not write back into isNeeds. It starts as true, so checks are ignored until the first
        /// fill completes.
        /// </summary>
        private bool isInit = true;        //初始化连接标志
        /// <summary>
        /// Row in lv_Files of the next file the timer will process; reset to 0 by Start and again
        /// when the run finishes.
        /// </summary>
        private int fileIndex = 0;
        private string strReport = string.Empty;
        /// <summary>
        /// Guard against re-entering the tick handler: MessageBox.Show runs its own message loop,
        /// and further Tick events can be raised while it is open.
        /// </summary>
        private bool isLock = false;       //锁定时间检测
        /// <summary>
        /// Set by the pause button. Ticks keep firing but do no work and do not advance fileIndex.
        /// </summary>
        private bool isSuspend = false;    //线程暂停
        #region 初始化

        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <returns></returns>
        public bool ShowDialog()
        {
            // Any exception while building, wiring or showing the form makes this return false
            // instead of propagating.
            try
            {
                //初始化批量修改文件图框属性界面
                m_BatchAttModefiy = new BatchAttburiteModefiy();
                m_BatchAttModefiy.Load += m_BatchAttModefiy_Load;
                //添加本地按钮点击事件
                m_BatchAttModefiy.bt_AddLocal.Click += bt_AddLocal_Click;
                //启动按钮点击事件
                m_BatchAttModefiy.bt_Start.Click += bt_Start_Click;
                m_BatchAttModefiy.bt_Stop.Click += bt_Stop_Click;
                m_BatchAttModefiy.timer_FileLoop.Tick += timer_FileLoop_Tick;
                m_BatchAttModefiy.lv_Files.ItemSelectionChanged += lv_Files_ItemSelectionChanged;
                m_BatchAttModefiy.lv_Frames.ItemChecked += lv_Frames_ItemChecked;
                //关闭窗口事件
                m_BatchAttModefiy.FormClosed += m_BatchAttModefiy_FormClosed;
                //显示非模态对话框
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowModelessDialog(m_BatchAttModefiy);
                // ShowModelessDialog returns at once, so true only means the dialog is on screen.
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        void m_BatchAttModefiy_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_BatchAttModefiy = null;
        }
        /// <summary>
        /// 界面显示前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_BatchAttModefiy_Load(object sender, EventArgs e)
        {
            // The bar shows 0 of 100 until Start sets Maximum to the file count. Stop stays
            // disabled until the first tick processes a file.
            m_BatchAttModefiy.pgBar_ModefiyPress.Maximum = 100;
            m_BatchAttModefiy.pgBar_ModefiyPress.Value = 0;
            m_BatchAttModefiy.bt_Stop.Enabled = false;
        }
        /// <summary>
        /// 添加文件（列表装载图纸）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bt_AddLocal_Click(object sender, EventArgs e)
        {
            string[] files = null;
            OpenFileDialog dig = new OpenFileDialog();
            dig.Filter = "图纸|*.dwg;";
            dig.Multiselect = true;
            // On cancel files stays null, so the method returns here before files.Length is read.
            if (dig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                files = dig.FileNames;
            }
            else
            {
                return;
            }
            if (files.Length == 0)
                return;
            //当前已有的文件
            List<ImportFileInfo> imfInfos = new List<ImportFileInfo>();
            // Rebuilds the list of files already loaded from the item Tags, so new files are
            // checked against them and the whole list can be redrawn in one pass.
            foreach (ListViewItem lvi in m_BatchAttModefiy.lv_Files.Items)
            {
                ImportFileInfo iflInfo = lvi.Tag as ImportFileInfo;
                imfInfos.Add(iflInfo);
            }
            //添加进来的文件
            foreach (string file in files)
            {
                ImportFileInfo ifInfo = new ImportFileInfo();
                ifInfo.fileType = "本地导入";
                ifInfo.filePath = file;
                bool Repeat = false;
                foreach (ImportFileInfo fileinfo in imfInfos)
                {
                    // A new path is skipped when Compare matches any entry already loaded or added
                    // earlier in this same batch, because accepted entries join imfInfos at once.
                    if (fileinfo.Compare(ifInfo))
                    {
                        Repeat = true;
                        break;
                    }
                }
                if (!Repeat)
                {
                    // The entry is added before the read so the catch below can remove it again; a
                    // file that cannot be read never appears in the list.
                    imfInfos.Add(ifInfo);
                    try
                    {
                    using (Database db = new Database())
                    {
                        // Reads the file into a database that is not shown as a document.
                        // CloseInput(true) loads every object and releases the file before the
                        // database is disposed.
                        db.ReadDwgFile(ifInfo.filePath, FileOpenMode.OpenForReadAndAllShare, true, "");
                        db.CloseInput(true);
                        Dictionary<string, List<ObjectId>> layoutIDs = CADBase.GetAllLayoutFrameID(db);
                        foreach (KeyValuePair<string, List<ObjectId>> kvp in layoutIDs)
                        {
                            foreach (ObjectId id in kvp.Value)
                            {
                                FrameAttributGroup group = null;
                                FrameAttributTraverse travers = new FrameAttributTraverse();
                                group = travers.GetAttributesGroup(id, db);
                                // The handle value is kept because handles persist in the DWG; the
                                // timer tick later uses it to find the same block after reopening
                                // the file as a document, where ObjectIds differ.
                                group.blockId = id.OldIdPtr.ToInt64();
                                group.handleValue = id.Handle.Value;
                                group.layoutName = kvp.Key;
                                group.fileName = ifInfo.filePath;
                                ifInfo.frameInfos.Add(group);
                                // isNeeds runs in parallel with frameInfos, one flag per frame,
                                // and every frame starts checked. Later code walks both lists by
                                // the same index, so they must stay the same length and order.
                                ifInfo.isNeeds.Add(true);
                            }
                        }

                    }
                    }
                    catch (System.Exception)
                    {
                        // A failure at any point, even after some frames were added, drops the
                        // whole file, including its partly filled frame list.
                        imfInfos.Remove(ifInfo);
                    }
                }
            }
            //更新列表
            m_BatchAttModefiy.lv_Files.BeginUpdate();
            // The list is rebuilt from imfInfos, so earlier files keep their order and new ones
            // follow.
            m_BatchAttModefiy.lv_Files.Items.Clear();
            foreach (ImportFileInfo fileinfo in imfInfos)
            {
                ListViewItem lvi = new ListViewItem(Path.GetFileNameWithoutExtension(fileinfo.filePath));
                lvi.Tag = fileinfo;
                lvi.SubItems.Add(fileinfo.fileType);
                lvi.SubItems.Add(fileinfo.filePath);
                m_BatchAttModefiy.lv_Files.Items.Add(lvi);
            }
            m_BatchAttModefiy.lv_Files.EndUpdate();
            if (m_BatchAttModefiy.lv_Files.Items.Count > 0)
            {
                // Selecting the first row raises ItemSelectionChanged, which fills the frame list
                // for that file.
                m_BatchAttModefiy.lv_Files.Items[0].Selected = true;
            }
        }
        void lv_Files_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // The event also fires for items being deselected, so the frame list is filled for
                // whichever item e carries.
                isInit = true;
                m_BatchAttModefiy.lv_Frames.BeginUpdate();
                m_BatchAttModefiy.lv_Frames.Items.Clear();
                int index = 0;
                ImportFileInfo ifInfo = e.Item.Tag as ImportFileInfo;
                foreach (FrameAttributGroup group in ifInfo.frameInfos)
                {
                    string Code = string.Empty;
                    string Name = string.Empty;
                    string size = group.size;
                    foreach (FrameAttribute att in group.frameAttlst)
                    {
                        // Code takes the value whose tag equals the DrawingCode label, and the
                        // last match wins. Name joins every value whose tag contains the
                        // DrawingName label, in attribute order: if that label is X, tags X1 = "A"
                        // and X2 = "B" give "AB".
                        if (att.attTag == GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode"))//DrawingCode
                        {
                            Code = att.attValue;
                        }
                        if (att.attTag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))//DrawingName
                        {
                            Name += att.attValue;
                        }
                    }
                    ListViewItem lvi = new ListViewItem(group.layoutName);
                    lvi.SubItems.Add(Code);
                    lvi.SubItems.Add(Name);
                    lvi.SubItems.Add(size);
                    lvi.Tag = group;
                    // index steps through frameInfos in step with isNeeds, restoring each frame's
                    // stored check state.
                    lvi.Checked = ifInfo.isNeeds[index];
                    m_BatchAttModefiy.lv_Frames.Items.Add(lvi);
                    index++;
                }
                m_BatchAttModefiy.lv_Frames.EndUpdate();
                isInit = false;
            }
            catch (System.Exception ex)
            {
                // The flag is cleared on failure as well, so that later checks are still recorded.
                isInit = false;
            }
        }
        void lv_Frames_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Ignores check changes raised while the list is being filled.
            if (isInit)
                return;
            FrameAttributGroup group = e.Item.Tag as FrameAttributGroup;
            // The owning file is the listed file whose frame list holds the checked frame.
            ImportFileInfo ifInfo = m_BatchAttModefiy.lv_Files.Items.Cast<ListViewItem>().Select(i => i.Tag as ImportFileInfo).First(f => f.frameInfos.Contains(group));
            // Sets the flag for every frame in the owning file that shares the checked frame's
            // handle value, matching by handle rather than by row position.
            for (int index = 0; index < ifInfo.frameInfos.Count; index++)
            {
                if (ifInfo.frameInfos[index].handleValue == group.handleValue)
                {
                    ifInfo.isNeeds[index] = e.Item.Checked;
                }
            }
        }
        void bt_Start_Click(object sender, EventArgs e)
        {
            if (m_BatchAttModefiy.lv_Files.Items.Count < 1)
                return;
            fileIndex = 0;
            // The bar counts files and moves one step per tick; ticks are 500 ms apart.
            m_BatchAttModefiy.pgBar_ModefiyPress.Maximum = m_BatchAttModefiy.lv_Files.Items.Count;
            m_BatchAttModefiy.pgBar_ModefiyPress.Value = 0;
            m_BatchAttModefiy.pgBar_ModefiyPress.Step = 1;
            m_BatchAttModefiy.timer_FileLoop.Interval = 500;
            // Project and WBS ids come from the first listed file only and are passed to the form
            // for all frames.
            ImportFileInfo fileInfo = m_BatchAttModefiy.lv_Files.Items[0].Tag as ImportFileInfo;
            string prjId = string.Empty;
            string wbsID = string.Empty;
            if (fileInfo != null)
            {
                prjId = fileInfo.prjID;
                wbsID = fileInfo.wbsID;
            }
            Button bt = sender as Button;
            // The button text holds the run state: "启动" starts a run and "终止" stops it.
            if (bt.Text.CompareTo("启动") == 0)
            {
                // Collects, across all files, only the frames whose isNeeds flag is true.
                List<FrameAttributGroup> FrameAttributGroupS = new List<FrameAttributGroup>();
                foreach (ListViewItem lvi in m_BatchAttModefiy.lv_Files.Items)
                {
                    ImportFileInfo ifInfo = lvi.Tag as ImportFileInfo;
                    var index = 0;
                    foreach (FrameAttributGroup group in ifInfo.frameInfos)
                    {
                        if (ifInfo.isNeeds[index])
                        {
                            FrameAttributGroupS.Add(group);
                        }
                        index++;
                    }
                }
                // The main dialog is hidden while the modal form is open and shown again whatever
                // the result; the timer runs only when the form returns OK.
                m_BatchAttModefiy.Hide();
                BatchAttModify = new BatchAttModifyForm(prjId, wbsID,
                                               FrameAttributGroupS);
                BatchAttModify.ShowDialog();
                if (BatchAttModify.DialogResult == DialogResult.OK)
                {
                    m_BatchAttModefiy.Show();
                    // The first Tick fires one Interval (500 ms) after Start.
                    m_BatchAttModefiy.timer_FileLoop.Enabled = true;
                    m_BatchAttModefiy.timer_FileLoop.Start();
                    bt.Text = "终止";
                }
                else
                {
                    m_BatchAttModefiy.Show();
                }
            }
            else if (bt.Text.CompareTo("终止") == 0)
            {
                // Stopping leaves fileIndex and the progress bar as they are; a later Start resets
                // both to zero.
                m_BatchAttModefiy.timer_FileLoop.Stop();
                bt.Text = "启动";
            }
        }

        void timer_FileLoop_Tick(object sender, EventArgs e)
        {
            if (isLock)
                return;
            // Marks the handler busy. Every path reaches the reset at the end because exceptions
            // during file processing are caught inside.
            isLock = true;
            if (!isSuspend)
            {
                // All files are done once fileIndex equals the row count. The timer stops and the
                // buttons, the pause state and the index return to their idle values before the
                // message appears.
                if (fileIndex == m_BatchAttModefiy.lv_Files.Items.Count)
                {
                    m_BatchAttModefiy.timer_FileLoop.Stop();
                    m_BatchAttModefiy.pgBar_ModefiyPress.Value = m_BatchAttModefiy.lv_Files.Items.Count;
                    fileIndex = 0;
                    m_BatchAttModefiy.bt_Start.Text = "启动";
                    m_BatchAttModefiy.bt_Stop.Text = "暂停";
                    isSuspend = false;
                    m_BatchAttModefiy.bt_Stop.Enabled = false;
                    MessageBox.Show("修改完成!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    // Pause becomes usable once a file is actually being processed.
                    m_BatchAttModefiy.bt_Stop.Enabled = true;
                    try
                    {
                        // Selecting the row refills the frame list for the file now being
                        // processed.
                        m_BatchAttModefiy.lv_Files.Items[fileIndex].Selected = true;
                        // The bar advances before the work, so a file that fails still counts as
                        // one step.
                        m_BatchAttModefiy.pgBar_ModefiyPress.Value += m_BatchAttModefiy.pgBar_ModefiyPress.Step;
                        ImportFileInfo ifInfo = m_BatchAttModefiy.lv_Files.Items[fileIndex].Tag as ImportFileInfo;
                        // A drawing already open as a document is activated and edited in place.
                        // If its entry carries resultInfo, an exception asks the user to close it,
                        // the catch below shows the message, and the run moves to the next file.
                        Document doc = CADBase.IsDwgOpen(ifInfo.filePath);
                        if (doc != null)
                        {
                            if (ifInfo.resultInfo != null)
                            {
                                string promto = string.Format("{0}已打开！请先关闭！", Path.GetFileNameWithoutExtension(ifInfo.filePath));
                                throw new Exception(promto);
                            }
                            CADBase.ActiveDocment(doc);

                        }
                        else
                        {
                            doc = CADBase.OpenDwg(ifInfo.filePath, false);
                        }
                        // Each tick reads the edit rows again from the modal form's grid; each row
                        // gives a tag string and a new value.
                        List<BatchModifyAttInfo> modifyAtts = BatchAttModify.DgvAttrModify.DataSource as List<BatchModifyAttInfo>;
                        // Editing a document from a modeless dialog, outside a command, requires a
                        // document lock.
                        using (DocumentLock dl = doc.LockDocument())//文件锁
                        {
                            using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
                            {
                                int index = 0;
                                // index walks isNeeds beside frameInfos. Every skip path,
                                // including the catch, increments it first so the two lists stay
                                // aligned.
                                foreach (FrameAttributGroup group in ifInfo.frameInfos)
                                {
                                    try
                                    {
                                        if (!ifInfo.isNeeds[index])
                                        {
                                            index++;
                                            continue;
                                        }
                                        // Resolves the saved handle in this database; false means
                                        // a missing handle is not created, so that case throws and
                                        // the catch skips the frame.
                                        ObjectId id = doc.Database.GetObjectId(false,
                                            new Handle(group.handleValue), 0);
                                        BlockReference block = ts.GetObject(id, OpenMode.ForRead) as BlockReference;
                                        // A handle that now resolves to something other than a
                                        // block reference is skipped.
                                        if (block == null)
                                        {
                                            index++;
                                            continue;
                                        }
                                        foreach (ObjectId attId in block.AttributeCollection)
                                        {
                                            AttributeReference att = attId.GetObject(OpenMode.ForRead) as AttributeReference;
                                            foreach (BatchModifyAttInfo info in modifyAtts)
                                            {
                                                // A row matches when its tag string contains the
                                                // attribute's tag, so a row tag "TITLE2" also
                                                // matches an attribute tagged "TITLE". Only the
                                                // first matching row is applied.
                                                if (info.AttributeTag.Contains(att.Tag))
                                                {
                                                    //更改属性
                                                    att.UpgradeOpen();
                                                    // A row whose value is exactly "(多个)" opens the
                                                    // attribute for write but leaves its text unchanged.
                                                    if (info.AttributeValue != "(多个)")
                                                    {
                                                        att.TextString = info.AttributeValue;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        index++;
                                    }
                                    catch (System.Exception ex1)
                                    {
                                        // An exception skips only the current frame; the rest of
                                        // the file is still processed.
                                        index++;
                                        continue;
                                    }
                                }
                                // One commit per file, after all of its frames.
                                ts.Commit();
                            }
                        }
                        // Saves over the source path and closes the document. The two-second sleep
                        // then blocks the UI thread before any upload.
                        doc.CloseAndSave(ifInfo.filePath);
                        System.Threading.Thread.Sleep(2000);
                        // Only files of type "原图区导入" are uploaded, under their resultInfo ID, and
                        // the returned MainFileID is stored back. Files added through the local
                        // button are typed "本地导入" and are not uploaded.
                        if (ifInfo.fileType == "原图区导入")
                        {
                            ResultDrawingDTO editInfo = ifInfo.resultInfo;
                            ResultDrawingDTO retInfo = ServerProjectData.UploadResultMainDrawingInfo(editInfo.ID, ifInfo.filePath);
                            editInfo.MainFileID = retInfo.MainFileID;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // The error is shown and the run continues, because fileIndex is still
                        // incremented below.
                        MessageBox.Show(ex.Message);
                    }
                }
                // Reached only when not paused, so a paused run resumes at the same file.
                fileIndex++;
            }
            isLock = false;
        }
        void bt_Stop_Click(object sender, EventArgs e)
        {
            Button bt = sender as Button;
            // Pause and resume only toggle isSuspend; the timer keeps firing throughout.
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
        #endregion
    }
    /// <summary>
    /// 图框信息提取类
    /// </summary>
    class DrawingInfoExtract
    {
        private string m_DocPath = string.Empty;
        private string m_AllText = string.Empty;
        /// <summary>
        /// Side database created by OpenFile and disposed by CloseFile. Every getter reads it, so
        /// OpenFile must have succeeded first.
        /// </summary>
        private Database m_CurDb = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="docPath">图纸路径</param>
        public DrawingInfoExtract(string docPath)
        {
            m_DocPath = docPath;
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        /// <returns></returns>
        public bool OpenFile()
        {
            try
            {
                // Creates an empty database with no default objects and no document, ready to be
                // filled from the file.
                m_CurDb = new Database(false, true);
                // FileShare.ReadWrite lets the file be read while other processes have it open for
                // writing.
                m_CurDb.ReadDwgFile(m_DocPath, FileShare.ReadWrite, true, "");
                m_CurDb.CloseInput(true);
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 关闭文件
        /// </summary>
        /// <returns></returns>
        public bool CloseFile()
        {
            try
            {
                // Disposes the side database. The field is not set to null, so the getters cannot
                // be used after this call.
                if (m_CurDb != null)
                {
                    m_CurDb.Dispose();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取所有Layout名称
        /// </summary>
        /// <param name="names">布局名称</param>
        /// <returns></returns>
        public bool GetAllLayoutName(ref List<string> names)
        {
            // Appends to the caller's list without clearing it. Model space also counts as a
            // layout record, so its layout name is included.
            try
            {
                using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                {
                    BlockTable bTable = ts.GetObject(m_CurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId id in bTable)
                    {
                        BlockTableRecord bRec = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        if (!bRec.IsLayout)//不是布局
                            continue;
                        Layout layout = bRec.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                        names.Add(layout.LayoutName);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取带属性与属性值的块信息
        /// </summary>
        /// <param name="layoutName"></param>
        /// <param name="Infos">块属性信息</param>
        /// <returns></returns>
        public bool GetAttBlockInfo(string layoutName, ref Dictionary<string, Dictionary<string, string>> Infos)
        {
            try
            {
                ObjectId btrId = ObjectId.Null;
                // A null or empty name selects the database's current space. Otherwise the layout
                // is found by an exact, case-sensitive name; with no match btrId stays null, the
                // read below fails and the method returns false.
                if (string.IsNullOrEmpty(layoutName))
                {
                    btrId = m_CurDb.CurrentSpaceId;
                }
                else
                {
                    using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                    {
                        BlockTable bTable = ts.GetObject(m_CurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        foreach (ObjectId id in bTable)
                        {
                            BlockTableRecord bRec = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
                            if (!bRec.IsLayout)//不是布局
                                continue;
                            Layout layout = bRec.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                            string name = layout.LayoutName;
                            if (string.Compare(name, layoutName) == 0)
                            {
                                btrId = bRec.Id;
                            }
                        }
                    }
                }
                using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                {
                    BlockTableRecord bRecord = btrId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                    List<ObjectId> ids = new List<ObjectId>();
                    // Scans only the entities directly in the layout; blocks nested inside other
                    // blocks are not searched.
                    foreach (ObjectId id in bRecord)
                    {
                        BlockReference blkRef = ts.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (blkRef == null)
                            continue;
                        if (blkRef.AttributeCollection == null)
                            continue;
                        if (blkRef.AttributeCollection.Count < 1)
                            continue;
                        // Keys are block handles as hex strings. Infos.Add throws on a key already
                        // present, for example when the same layout is read twice into one
                        // dictionary, and the method then returns false.
                        string handle = id.Handle.ToString();
                        Dictionary<string, string> TagVal = new Dictionary<string, string>();
                        foreach (ObjectId ssid in blkRef.AttributeCollection)
                        {
                            try
                            {
                                AttributeReference atRef = ts.GetObject(ssid, OpenMode.ForRead) as AttributeReference;
                                // When a block has duplicate tags, the first value is kept.
                                if (TagVal.ContainsKey(atRef.Tag))
                                    continue;
                                TagVal.Add(atRef.Tag, atRef.TextString);
                            }
                            catch
                            {
                                // An attribute that cannot be read is skipped without ending the
                                // whole scan.
                                continue;
                            }

                        }
                        // Blocks with no readable attributes are left out of the result.
                        if (TagVal.Count > 0)
                            Infos.Add(handle, TagVal);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取文字对象信息
        /// </summary>
        /// <param name="layoutName"></param>
        /// <param name="Infos">文字信息</param>
        /// <returns></returns>
        public bool GetTextInfo(string layoutName, ref List<string> Infos)
        {
            try
            {
                ObjectId btrId = ObjectId.Null;
                if (string.IsNullOrEmpty(layoutName))
                {
                    btrId = m_CurDb.CurrentSpaceId;
                }
                else
                {
                    // Same layout lookup as in GetAttBlockInfo: an empty name means the current
                    // space, and an unmatched name makes the method return false.
                    using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                    {
                        BlockTable bTable = ts.GetObject(m_CurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        foreach (ObjectId id in bTable)
                        {
                            BlockTableRecord bRec = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
                            if (!bRec.IsLayout)//不是布局
                                continue;
                            Layout layout = bRec.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                            string name = layout.LayoutName;
                            if (string.Compare(name, layoutName) == 0)
                            {
                                btrId = bRec.Id;
                            }
                        }
                    }
                }
                using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                {
                    BlockTableRecord bRecord = btrId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                    List<ObjectId> ids = new List<ObjectId>();
                    // Collects single-line text as TextString and multiline text as Contents,
                    // which keeps the MText formatting codes. Entities that fail to read are
                    // skipped, and results are appended to the caller's list.
                    foreach (ObjectId id in bRecord)
                    {
                        try
                        {
                            Entity entity = ts.GetObject(id, OpenMode.ForRead) as Entity;
                            if (entity == null)
                                continue;
                            if (entity is DBText)
                            {
                                Infos.Add((entity as DBText).TextString);
                            }
                            if (entity is MText)
                            {
                                Infos.Add((entity as MText).Contents);
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取标注信息
        /// </summary>
        /// <param name="layoutName"></param>
        /// <param name="Infos">标注文字信息</param>
        /// <returns></returns>
        public bool GetDimInfo(string layoutName, ref List<string> Infos)
        {
            try
            {
                ObjectId btrId = ObjectId.Null;
                if (string.IsNullOrEmpty(layoutName))
                {
                    btrId = m_CurDb.CurrentSpaceId;
                }
                else
                {
                    using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                    {
                        BlockTable bTable = ts.GetObject(m_CurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        foreach (ObjectId id in bTable)
                        {
                            BlockTableRecord bRec = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
                            if (!bRec.IsLayout)//不是布局
                                continue;
                            Layout layout = bRec.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                            string name = layout.LayoutName;
                            if (string.Compare(name, layoutName) == 0)
                            {
                                btrId = bRec.Id;
                            }
                        }
                    }
                }
                using (Transaction ts = m_CurDb.TransactionManager.StartTransaction())
                {
                    BlockTableRecord bRecord = btrId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                    List<ObjectId> ids = new List<ObjectId>();
                    foreach (ObjectId id in bRecord)
                    {
                        try
                        {
                            Entity entity = ts.GetObject(id, OpenMode.ForRead) as Entity;
                            if (entity == null)
                                continue;
                            if (entity is Dimension)
                            {
                                Dimension dim = entity as Dimension;
                                // Uses the override text when one is set; otherwise it uses the
                                // measured value's default ToString, so a measurement of 1500
                                // gives "1500" and 12.5 gives "12.5".
                                Infos.Add(string.IsNullOrEmpty(dim.DimensionText) ? dim.Measurement.ToString() : dim.DimensionText);
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
    }
}
