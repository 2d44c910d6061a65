/*
 * Shows a modal dialog that builds a drawing catalog table from the title-block attributes of CAD
 * drawings. The constructor first walks a project tree node and all its children, reading each
 * local drawing's frame block attributes into a dictionary keyed by path. It then wires the
 * dialog's events and opens the dialog. Checking drawings in the list gathers their frames into
 * curFrameAtt, and UpDateDwgCatalog rebuilds the grid columns from the chosen catalog
 * configuration and fills one row per frame. Shared entries fetched from a server can be appended
 * as extra rows, and the server copy is deleted when the dialog closes. On OK the grid is read
 * back into catalogInfos, and the chosen catalog type and frame are left in public fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.Common.Common;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.DatabaseServices;
using MelleRia.Cad.PlugIn;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base;
using System.Xml.Linq;
using System.IO;

namespace MelleRia.CAD.PlugIn
{
    /// <summary>
    /// One instance serves one dialog session. The constructor does all the work and returns only
    /// after the modal dialog has closed. After that, catalogInfos, catalogType and the static
    /// frame fields hold the outcome.
    /// </summary>
    class BatchCreateCatalogManage
    {
        /// <summary>
        /// Name of the frame chosen in cbxFrameSelect; Bt_Ok_Click ends with DialogResult.No when
        /// it is empty. Being static, it keeps the value from an earlier dialog when the combo box
        /// gets no items in this one.
        /// </summary>
        public static string m_SelectFrame;
        /// <summary>
        /// The configured frame whose FrameName equals m_SelectFrame, or null when none matches;
        /// static like m_SelectFrame.
        /// </summary>
        public static CommonFrameInfo m_SelectCommonFrame;
        /// <summary>
        /// Result table: one inner list per grid row, with one CatalogAtt per configured column.
        /// GetDataGridViewData rebuilds it from the grid after every grid rebuild and again on OK.
        /// </summary>
        public List<List<CatalogAtt>> catalogInfos = new List<List<CatalogAtt>>();
        /// <summary>
        /// Column layout of the selected catalog type. UpDateDwgCatalog builds the grid columns
        /// from it, and GetDataGridViewData and UpdateDataGridViewData walk it to map cells back,
        /// so the grid and this list must stay in step.
        /// </summary>
        private List<CatalogColumn> currentColInfo = new List<CatalogColumn>();
        public BatchCreateCatalog m_BatchCreateCatalog;
        /// <summary>
        /// Catalog types read once from the configuration singleton when the instance is created;
        /// each Type becomes an entry in cbxDrawCatalog.
        /// </summary>
        private List<DWGCatalogConfig> catalogConfigLst = CatalogConfigMananger.GetInstance().m_DwgCatalogConfig;
        /// <summary>
        /// Maps a drawing path to the frames read from that file. Each inner list holds one title
        /// block's attributes plus the computed index, page and A1 entries. Project drawings are
        /// added by GetDrawingInfo and local files by BtnAddLocal_Click, and the key is also stored
        /// in each list item's Tag for lookup.
        /// </summary>
        private Dictionary<string, List<List<FrameAtt>>> m_AllDrawingInfoDic = new Dictionary<string, List<List<FrameAtt>>>();
        /// <summary>
        /// Catalog type text captured on OK; it stays null until then.
        /// </summary>
        public string catalogType = null;
        /// <summary>
        /// Frames of the checked drawings, in CheckedItems order; UpDateDwgCatalog turns each one
        /// into a grid row.
        /// </summary>
        private List<List<FrameAtt>> curFrameAtt = new List<List<FrameAtt>>();
        /// <summary>
        /// Keeps LvDwgInfo_ItemChecked from rebuilding the grid until M_BatchCreateCatalog_Load has
        /// filled the list.
        /// </summary>
        private bool eventCol = true;
        /// <summary>
        /// Set only by UpdateDataGridViewData and never reset, so once shared rows are added, every
        /// later close or cancel asks the server to delete them.
        /// </summary>
        private bool m_CommonState = false;  //判断是否在改目录表中使用了通用表，若使用了通用表，在关闭界面时需要删除已使用的通用表
        //本地配置的图框信息
        List<CommonFrameInfo> configFrames = CatalogConfigMananger.GetFrameList();
        /// <summary>
        /// All drawings are read before the dialog exists. An exception from GetDwgFrameAtt for a
        /// project drawing leaves this constructor without showing anything.
        /// </summary>
        public BatchCreateCatalogManage(TreeNode currentNode)
        {
            GetDrawingInfo(currentNode);
            InitialDialog();
        }

        //初始化批量生成目录界面并显示
        public void InitialDialog()
        {
            // Every handler is attached before Load runs and before a catalog type is selected, so
            // the selection below already runs cbxDrawCatalog_SelectedValueChanged.
            m_BatchCreateCatalog = new BatchCreateCatalog();
            m_BatchCreateCatalog.Load += new EventHandler(M_BatchCreateCatalog_Load);
            m_BatchCreateCatalog.lvDwgInfo.ItemChecked += new ItemCheckedEventHandler(LvDwgInfo_ItemChecked);
            m_BatchCreateCatalog.lvDwgInfo.SelectedIndexChanged += new EventHandler(LvDwgInfo_SelectedIndexChanged);
            m_BatchCreateCatalog.cbxAllChoose.CheckedChanged += new EventHandler(CbxAllChoose_CheckedChanged);
            m_BatchCreateCatalog.cbxNoneChoose.CheckedChanged += new EventHandler(CbxNoneChoose_CheckedChanged);
            m_BatchCreateCatalog.btnAddLocal.Click += new EventHandler(BtnAddLocal_Click);
            m_BatchCreateCatalog.bt_MoveUp.Click += new EventHandler(Bt_MoveUp_Click);
            m_BatchCreateCatalog.bt_MoveDown.Click += new EventHandler(Bt_MoveDown_Click);
            m_BatchCreateCatalog.bt_Index.Click += new EventHandler(Bt_Index_Click);
            m_BatchCreateCatalog.bt_Del.Click += new EventHandler(Bt_Del_Click);
            m_BatchCreateCatalog.bt_Ok.Click += new EventHandler(Bt_Ok_Click);
            m_BatchCreateCatalog.bt_Cancle.Click += new EventHandler(Bt_Cancle_Click);
            m_BatchCreateCatalog.cbxDrawCatalog.SelectedValueChanged += new EventHandler(cbxDrawCatalog_SelectedValueChanged);
            m_BatchCreateCatalog.bt_CommentTable.Click += new EventHandler(bt_CommentTable_Click);
            m_BatchCreateCatalog.cbxFrameSelect.SelectedValueChanged += new EventHandler(cbxFrameSelect_SelectedValueChanged);
            m_BatchCreateCatalog.FormClosing += new FormClosingEventHandler(BatchCreateCatalog_FormClosing);
            foreach (DWGCatalogConfig item in catalogConfigLst)
            {
                m_BatchCreateCatalog.cbxDrawCatalog.Items.Add(item.Type);
            }
            if (m_BatchCreateCatalog.cbxDrawCatalog.Items.Count > 0)
            {
                // Selecting the first type raises SelectedValueChanged, which builds the grid
                // columns from that configuration. curFrameAtt is still empty at this point, so
                // the grid starts with headers only.
                m_BatchCreateCatalog.cbxDrawCatalog.SelectedIndex = 0;
            }
            // Modal: control returns here, and then to the constructor's caller, only after the
            // dialog has closed.
            m_BatchCreateCatalog.ShowDialog();
        }
        /// <summary>
        /// 使用共通表
        /// </summary>
        private void bt_CommentTable_Click(object sender, EventArgs e)
        {
            try
            {

                // The link comes from the ServerInfo section of the ini file. The account is
                // appended to it as-is and again as SystemName.
                string url = GlobalData.SvrFile.IniReadValue("ServerInfo", "CommonTableUrl");
                // With no account set, the button does nothing.
                if (!string.IsNullOrEmpty(GlobalData.CurUserDTO.Account))
                {
                    url = url + GlobalData.CurUserDTO.Account + "&SystemName=" + GlobalData.CurUserDTO.Account;
                    MelleRia.Cad.ResourceDialog.webhtp browser = new MelleRia.Cad.ResourceDialog.webhtp(url);
                    browser.Text = "通用图（查选）";
                    DialogResult dr = browser.ShowDialog();
                    // Rows are added only when the browser dialog returns OK; closing it any other
                    // way leaves the grid unchanged.
                    if (dr == DialogResult.OK)
                    {
                        int rowCount = m_BatchCreateCatalog.dgv_FrameInfoListView.Rows.Count;
                        // With no rows yet, the grid is rebuilt from the selected catalog type
                        // first, so the appended shared rows line up with currentColInfo.
                        if (rowCount == 0)
                        {
                            UpDateDwgCatalog();
                        }
                        // Shared rows are appended after any drawing rows and then renumbered. A
                        // later refresh through a check-box change rebuilds the grid and loses
                        // them; a catalog type change adds them again.
                        UpdateDataGridViewData();
                        ModifiedIndex();
                        // m_CommonState stays false when the server returned null, so the drawing
                        // controls stay enabled in that case.
                        SetUnUseDwgButton(m_CommonState);  //使用通用表后控件不可用，目录表中数据增加
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors from the ini read, the browser and the server calls all end here as one
                // message.
                System.Windows.Forms.MessageBox.Show("打开通用图(查选)链接失败，失败原因：" + ex.Message);
            }
            
        }



        /// <summary>
        /// 改变框架图
        /// </summary>
        private void cbxFrameSelect_SelectedValueChanged(object sender, EventArgs e)
        {
            // Find returns null when no configured frame has this name. In that case
            // m_SelectCommonFrame is null while m_SelectFrame still holds the text.
            string curFrame = m_BatchCreateCatalog.cbxFrameSelect.Text;
            m_SelectFrame = curFrame;
            m_SelectCommonFrame = configFrames.Find(a => a.FrameName == curFrame);

        }
        //使用通用表之后，控件不可用
        public void SetUnUseDwgButton(bool flag)
        {
            // Disables or enables the drawing list and its select-all, select-none and add-local
            // controls together. It is only called with m_CommonState, so once shared rows arrive,
            // the drawing selection can no longer rebuild the grid and drop them.
            if (flag)
            {
                m_BatchCreateCatalog.cbxAllChoose.Enabled = false;
                m_BatchCreateCatalog.cbxNoneChoose.Enabled = false;
                m_BatchCreateCatalog.btnAddLocal.Enabled = false;
                m_BatchCreateCatalog.lvDwgInfo.Enabled = false;
            }
            else
            {
                m_BatchCreateCatalog.cbxAllChoose.Enabled = true;
                m_BatchCreateCatalog.cbxNoneChoose.Enabled = true;
                m_BatchCreateCatalog.btnAddLocal.Enabled = true;
                m_BatchCreateCatalog.lvDwgInfo.Enabled = true;
            }
        }
        /// <summary>
        /// 关闭窗口时触发，如果是使用通用表，需要将已使用的通用表信息删除
        /// </summary>
        private void BatchCreateCatalog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every way of closing, including the title-bar button, so shared entries are
            // removed even without OK or Cancel.
            DeleteCommonInfos();
        }
       #region 文件和路径

        /// <summary>
        /// Offers only frames that are both configured and present as a dwg file under the local
        /// frame template folders, in configuration order.
        /// </summary>
        public  void AddcbxFrameSelectItem()
        {
            if (configFrames.Count > 0)
            {
                foreach (CommonFrameInfo frameInfo in configFrames)
                {
                    string frameName = frameInfo.FrameName;
                    // The part before the first underscore names the template subfolder. For
                    // 'A3_list' the type is 'A3' and the file looked for is 'A3_list.dwg'.
                    string FrameType = frameName.Split('_')[0];
                    string queryname = frameName + ".dwg";
                    if (GetFrame(FrameType, queryname))
                    {
                        m_BatchCreateCatalog.cbxFrameSelect.Items.Add(frameName);
                    }
                }
            }
            else
            {
                // With no configured frames the combo box stays empty, so this dialog never
                // updates m_SelectFrame.
                MessageBox.Show("config.xml 未配置图纸目录图框");
            }
        }
        /// <summary>
        /// 框图文件
        /// </summary>
        /// <returns></returns>
        private bool GetFrame(string FrameType, string FrameName)
        {
            //A0  A1 A2 A3 A4
            Dictionary<string, List<string>> keyValuePairs = new Dictionary<string, List<string>>();
            // Each comma-separated entry of GlobalData.FrameType is a subfolder name under
            // local/图框目录 in the template path. Folders that do not exist are left out of the
            // dictionary.
            string[] artype = GlobalData.FrameType.Split(',');
            foreach (string frameSubName in artype)
            {
                string SourcePath = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + frameSubName + @"/Block/";
                List<string> frameFileName = new List<string>();
                DirectoryInfo sourceDirInfo = new DirectoryInfo(SourcePath);
                if (sourceDirInfo.Exists)
                {
                    FileInfo[] fileChageImages = sourceDirInfo.GetFiles();
                    foreach (FileInfo fileChageImage in fileChageImages)
                    {
                        // Files with a .dwg extension in any letter case are listed, but the later
                        // Contains check compares the whole file name exactly.
                        if (fileChageImage.Extension.ToLower() != ".dwg")
                        {
                            continue;
                        }
                        frameFileName.Add(fileChageImage.Name);
                    }
                    frameFileName.Sort();
                    keyValuePairs.Add(frameSubName, frameFileName);
                }
            }

            List<string> frameFileNames;
            // The folders are scanned anew on every call. A type that is absent from
            // GlobalData.FrameType, or has no folder, gives false.
            bool flag = keyValuePairs.TryGetValue(FrameType, out frameFileNames);
            if (flag)
            {
                return frameFileNames.Contains(FrameName);
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 窗体事件
        private void Bt_Cancle_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close, so ShowDialog returns Cancel. DeleteCommonInfos is
            // called here after Close as well as from the FormClosing handler.
            m_BatchCreateCatalog.DialogResult = DialogResult.Cancel;
            m_BatchCreateCatalog.Close();
            DeleteCommonInfos();


        }

        private void Bt_Ok_Click(object sender, EventArgs e)
        {
            // The grid is read into catalogInfos before the frame check, so catalogInfos is filled
            // even when the result is No.
            GetDataGridViewData();
            catalogType = m_BatchCreateCatalog.cbxDrawCatalog.Text;
            // An empty frame name, for example when no configured frame file exists locally, ends
            // the dialog with No instead of OK.
            if (string.IsNullOrEmpty(m_SelectFrame))
            {
                MessageBox.Show("本地不存在配置的图纸目录图框");
                m_BatchCreateCatalog.DialogResult = DialogResult.No;
            }
            else
            {
                m_BatchCreateCatalog.DialogResult = DialogResult.OK;
            }

            m_BatchCreateCatalog.Close();
            DeleteCommonInfos();
        }

        private void Bt_Del_Click(object sender, EventArgs e)
        {
            // The indexes are collected first so the rows can be removed in a chosen order.
            // Remaining rows keep their old numbers until Bt_Index_Click or a rebuild renumbers
            // them, and catalogInfos is refreshed only on OK.
            List<int> lstSelRows = new List<int>();
            foreach (DataGridViewRow gridRow in m_BatchCreateCatalog.dgv_FrameInfoListView.SelectedRows)
            {
                lstSelRows.Add(gridRow.Index);
            }
            lstSelRows.Sort(delegate (int p1, int p2)
            {
                return p2.CompareTo(p1);
            }); //从大到小删除，避免行号变化
            foreach (int rowIndex in lstSelRows)
            {
                m_BatchCreateCatalog.dgv_FrameInfoListView.Rows.RemoveAt(rowIndex);
            }
        }

        private void Bt_Index_Click(object sender, EventArgs e)
        {
            ModifiedIndex();
        }

        /// <summary>
        /// Writes 1, 2, 3 and so on into the index column of each grid row, in current row order.
        /// The column is found by position in CatalogConfigMananger.m_catalogAtt rather than by
        /// grid column name, so this relies on that list's order matching the grid columns. With no
        /// matching tag, nothing is written.
        /// </summary>
        private void ModifiedIndex()
        {
            int index = 1;
            foreach (DataGridViewRow dgrow in m_BatchCreateCatalog.dgv_FrameInfoListView.Rows)
            {
                for (int i = 0; i < CatalogConfigMananger.m_catalogAtt.Count; i++) //序号列赋值
                {
                    if (CatalogConfigMananger.m_catalogAtt[i].Tag == GlobalData.FrameDefaultAttMge.GetStandardLabel("Index"))
                    {
                        dgrow.Cells[i].Value = index.ToString();
                    }
                }
                index++;
            }
        }

        private void Bt_MoveDown_Click(object sender, EventArgs e)
        {
            // Moves each selected row one place down by swapping cell values with the row below,
            // working from the bottom up. doRowIndex records rows already taken, so a selected
            // block touching the last row stays put. In a five-row grid with rows 1 and 2
            // selected, row 2 swaps with 3, then row 1 swaps with 2, and the selection ends on
            // rows 2 and 3. With rows 3 and 4 selected, row 4 is last, row 3 finds 4 taken, and
            // nothing moves.
            List<int> movedownLst = new List<int>();
            foreach (DataGridViewRow selectDataRow in m_BatchCreateCatalog.dgv_FrameInfoListView.SelectedRows)
            {
                movedownLst.Add(selectDataRow.Index);
            }
            movedownLst.Sort(delegate (int p1, int p2)
            {
                return p2.CompareTo(p1);
            }); //从大到小排序
            List<int> doRowIndex = new List<int>();
            foreach (int index in movedownLst)
            {
                int doRow = index;
                if (doRow == m_BatchCreateCatalog.dgv_FrameInfoListView.Rows.Count - 1)
                {
                    doRowIndex.Add(m_BatchCreateCatalog.dgv_FrameInfoListView.Rows.Count - 1);
                }
                else
                {
                    int changeRow = doRow + 1;
                    if (doRowIndex.Contains(changeRow))
                    {
                        doRowIndex.Add(doRow);
                    }
                    else
                    {
                        doRowIndex.Add(changeRow);
                        for (int column = 0; column < m_BatchCreateCatalog.dgv_FrameInfoListView.ColumnCount; column++)
                        {
                            // Only cell values move while the row objects stay in place. The value
                            // taken from the lower row passes through Convert.ToString.
                            string docell = Convert.ToString(m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow + 1].Cells[column].Value);
                            m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow + 1].Cells[column].Value = m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow].Cells[column].Value;
                            m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow].Cells[column].Value = docell;
                        }
                        // The selection follows the moved values, so a repeated click keeps moving
                        // the same rows.
                        m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow].Selected = false;
                        m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow + 1].Selected = true;
                    }
                }
            }
        }

        private void Bt_MoveUp_Click(object sender, EventArgs e)
        {
            // Mirror of Bt_MoveDown_Click, processing the selection from the top. With rows 2 and
            // 3 selected, row 2 swaps with 1, then row 3 swaps with 2, and the selection ends on
            // rows 1 and 2. With rows 0 and 1 selected, row 0 is first, row 1 finds 0 taken, and
            // nothing moves.
            List<int> selectdownLst = new List<int>();
            foreach (DataGridViewRow selectDataRow in m_BatchCreateCatalog.dgv_FrameInfoListView.SelectedRows)
            {
                selectdownLst.Add(selectDataRow.Index);
            }
            selectdownLst.Sort(delegate (int p1, int p2)
            {
                return p1.CompareTo(p2);
            }); //从小到大排序
            List<int> doRowIndex = new List<int>(); //防止交换之后，无法判断该行是否已交换
            foreach (int index in selectdownLst)
            {
                int doRow = index;
                if (doRow == 0)
                {
                    doRowIndex.Add(0);
                }
                else
                {
                    int changeRow = doRow - 1;
                    if (doRowIndex.Contains(changeRow))
                    {
                        doRowIndex.Add(doRow);
                    }
                    else
                    {
                        doRowIndex.Add(changeRow);
                        for (int column = 0; column < m_BatchCreateCatalog.dgv_FrameInfoListView.ColumnCount; column++)
                        {
                            string docell = Convert.ToString(m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow - 1].Cells[column].Value);
                            m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow - 1].Cells[column].Value = m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow].Cells[column].Value;
                            m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow].Cells[column].Value = docell;
                        }
                        m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow].Selected = false;
                        m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[doRow - 1].Selected = true;
                    }

                }
            }
        }


        private void LvDwgInfo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListViewItem item = m_BatchCreateCatalog.lvDwgInfo.FocusedItem;
            if (item == null)
            {
                return;
            }
        }
        /// <summary>
        /// 添加本地图纸
        /// </summary>
        private void BtnAddLocal_Click(object sender, EventArgs e)
        {
            string[] fileNames = null;
            // Several dwg files can be picked at once; cancelling the dialog adds nothing.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = ("图纸|*.dwg;");
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                fileNames = dialog.FileNames;
            }
            else
            {
                return;
            }
            if (fileNames.Length == 0)
            {
                return;
            }
            string curfile = string.Empty;
            for (int i = 0; i < fileNames.Length; i++)
            {
                curfile = fileNames[i];
                // A path already present as a dictionary key, from the project tree or an earlier
                // pick, is skipped so each file appears once.
                if (m_AllDrawingInfoDic.ContainsKey(curfile))
                {
                    continue;
                }
                // A file that cannot be read is reported and skipped, and the files after it are
                // still read.
                List<List<FrameAtt>> frameAttInfos;
                try
                {
                    frameAttInfos = GetDwgFrameAtt(curfile);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(Path.GetFileName(curfile) + " 获取图纸的图框属性信息失败！失败原因：" + ex.Message);
                    continue;
                }
                // Local files are added unchecked, so their frames reach the grid only after the
                // user checks them.
                ListViewItem item = m_BatchCreateCatalog.lvDwgInfo.Items.Add(Path.GetFileName(curfile));
                item.Tag = curfile;
                item.SubItems.Add("本地");
                // A width of -1 sizes the first column to its longest item.
                m_BatchCreateCatalog.lvDwgInfo.Columns[0].Width = -1;
                // The dictionary entry uses the same path that was stored in the item's Tag, so
                // Refresh can find it.
                m_AllDrawingInfoDic.Add(fileNames[i], frameAttInfos);
            }
        }

        private void CbxNoneChoose_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when this box becomes checked. Unchecking each item raises ItemChecked,
            // which rebuilds the grid once per item. The final Refresh leaves headers and no
            // drawing rows.
            if (m_BatchCreateCatalog.cbxNoneChoose.Checked)
            {
                curFrameAtt.Clear();
                foreach (ListViewItem item in m_BatchCreateCatalog.lvDwgInfo.Items)
                {
                    item.Checked = false;
                }
                // Unchecking the other box makes the pair act like two options; each handler
                // ignores its own unchecked state.
                m_BatchCreateCatalog.cbxAllChoose.Checked = false;
                Refresh();
            }
        }

        private void CbxAllChoose_CheckedChanged(object sender, EventArgs e)
        {
            // Checks every drawing. The curFrameAtt gathered here is cleared and gathered again
            // from CheckedItems by Refresh.
            if (m_BatchCreateCatalog.cbxAllChoose.Checked)
            {
                curFrameAtt.Clear();
                foreach (ListViewItem item in m_BatchCreateCatalog.lvDwgInfo.Items)
                {
                    List<List<FrameAtt>> frameInfos = new List<List<FrameAtt>>();
                    bool exist = m_AllDrawingInfoDic.TryGetValue(Convert.ToString(item.Tag), out frameInfos);
                    if (exist)
                    {
                        curFrameAtt.AddRange(frameInfos);
                    }
                    item.Checked = true;
                }
                m_BatchCreateCatalog.cbxNoneChoose.Checked = false;
                Refresh();
            }
        }
        #endregion

        #region 界面加载事件

        private void M_BatchCreateCatalog_Load(object sender, EventArgs e)
        {
            // BeginUpdate and EndUpdate hold off repainting while the list is filled.
            m_BatchCreateCatalog.lvDwgInfo.BeginUpdate();
            m_BatchCreateCatalog.lvDwgInfo.Items.Clear();
            foreach (KeyValuePair<string, List<List<FrameAtt>>> pair in m_AllDrawingInfoDic)
            {
                //只读取设计区图纸
                string frameName = pair.Key;
                // The shown name drops everything up to and including 设计区 and the folder after it:
                // '…\设计区\P\Q\a.dwg' becomes 'Q\a.dwg', while Tag keeps the full key. Each key must
                // contain 设计区, since IndexOf returns -1 otherwise and Substring throws.
                int designIndex = frameName.IndexOf("设计区");
                string tempName = frameName.Substring(designIndex);
                string tempName1 = tempName.Substring(tempName.IndexOf(@"\") + 1);
                string tempName2 = tempName1.Substring(tempName1.IndexOf(@"\") + 1);

                ListViewItem item = m_BatchCreateCatalog.lvDwgInfo.Items.Add(tempName2);
                item.Tag = frameName;
                //默认是设计区的图纸
                item.SubItems.Add("设计区");
                m_BatchCreateCatalog.lvDwgInfo.Columns[0].Width = -1;
            }
            m_BatchCreateCatalog.lvDwgInfo.EndUpdate();
            // From here on, every check change rebuilds the grid.
            eventCol = false;
            // Filling the frame list and selecting its first entry sets m_SelectFrame through
            // cbxFrameSelect_SelectedValueChanged.
            AddcbxFrameSelectItem();
            if (m_BatchCreateCatalog.cbxFrameSelect.Items.Count > 0)
            {
                m_BatchCreateCatalog.cbxFrameSelect.SelectedIndex = 0;
            }
        }
        private void LvDwgInfo_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Every check change after Load rebuilds the whole grid from the checked drawings, so
            // row moves, deletions and cell edits are lost.
            if (eventCol) return;

            Refresh();
        }
        #endregion
        /// <summary>
        /// 刷新目录表DataGridView
        /// </summary>
        private void Refresh()
        {
            try
            {
                // Frames are gathered in the order of CheckedItems, and each drawing adds all of
                // its frames.
                curFrameAtt.Clear();
                if (m_BatchCreateCatalog.lvDwgInfo.CheckedItems.Count != 0)
                {
                    foreach (ListViewItem item in m_BatchCreateCatalog.lvDwgInfo.CheckedItems)
                    {
                        List<List<FrameAtt>> frameInfos = new List<List<FrameAtt>>();
                        bool exist = m_AllDrawingInfoDic.TryGetValue(Convert.ToString(item.Tag), out frameInfos);
                        if (exist)
                        {
                            curFrameAtt.AddRange(frameInfos);
                        }
                    }
                }
                // Runs even with nothing checked, which leaves a grid with headers only.
                UpDateDwgCatalog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("获取图纸的图框属性信息失败！失败原因：" + ex.Message);
            }

        }

        private void GetDataGridViewData()
        {
            // Rebuilds catalogInfos from every grid row. The grid cell index runs apart from the
            // config index because a column with children spans one cell per child. For columns
            // [序号, 图名 with children A and B, 图号], cells 0 to 3 map to 序号, 图名.A, 图名.B and 图号.
            catalogInfos.Clear();
            foreach (DataGridViewRow row in m_BatchCreateCatalog.dgv_FrameInfoListView.Rows)
            {
                List<CatalogAtt> catalogAtts = new List<CatalogAtt>();
                int index = 0;
                for (int i = 0; i < currentColInfo.Count; i++)
                {
                    CatalogAtt att = new CatalogAtt();
                    CatalogColumn col = currentColInfo[i];
                    att.Tag = col.Name;
                    att.Width = col.Width;
                    att.Align = col.Align;
                    att.FirstLineCount = col.FirstLineCount;
                    // A parent keeps an empty Value and carries its children's values in
                    // subCatalogAttLst. IsHasChild is set only when at least one child exists.
                    if (col.IsHasChild)
                    {
                        att.Value = string.Empty;
                        foreach (CatalogColumn subCol in col.SubCatalogColumnLst)
                        {
                            CatalogAtt subatt = new CatalogAtt();
                            att.IsHasChild = true;
                            subatt.Tag = subCol.Name;
                            subatt.Value = Convert.ToString(row.Cells[index].Value);
                            subatt.Width = subCol.Width;
                            subatt.Align = subCol.Align;
                            subatt.FirstLineCount = subCol.FirstLineCount;
                            att.subCatalogAttLst.Add(subatt);
                            index++;
                        }
                    }
                    else
                    {
                        att.Value = Convert.ToString(row.Cells[index].Value);
                        index++;
                    }
                    catalogAtts.Add(att);
                }
                catalogInfos.Add(catalogAtts);
            }
        }
        #region 获取图纸属性

        /// <summary>  -> 将图纸分类
        /// 把同个dwg合并,根据图名判断是否是同一个dwg文件
        /// </summary>
        /// <param name="selFrameAttInfos"></param>
        void MergeSameDwgName(List<List<FrameAtt>> selFrameAttInfos)
        {
            // Merges frames of one file that share a drawing name. The earlier frame is removed,
            // and its ToA1 and ActualPage are added into the later one, whose DrawingCode is cut
            // at the first '-'. Three such frames with one page each leave only the last, holding
            // 3 pages. Frames without a DrawingName attribute all compare as empty, so they are
            // merged together too.
            for (int i = 0; i < selFrameAttInfos.Count; i++)
            {
                for (int j = i + 1; j < selFrameAttInfos.Count; j++)
                {
                    string iCurrentDRawingCode = string.Empty;
                    foreach (FrameAtt frameAtt in selFrameAttInfos[i])
                    {
                        if (frameAtt.Tag == GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName"))
                        {
                            iCurrentDRawingCode = frameAtt.Value;
                            break;
                        }
                    }
                    string jCurrentDrawingCode = string.Empty;
                    foreach (FrameAtt frameAtt in selFrameAttInfos[j])
                    {
                        if (frameAtt.Tag == GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName"))
                        {
                            jCurrentDrawingCode = frameAtt.Value;
                            break;
                        }
                    }

                    if (iCurrentDRawingCode == jCurrentDrawingCode)
                    {
                        double a1Add = 0;
                        int pageAdd = 0;
                        foreach (FrameAtt att in selFrameAttInfos[i])
                        {
                            if (att.Tag == GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1"))
                            {
                                a1Add = Convert.ToDouble(att.Value);
                            }
                            else if (att.Tag == GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage"))
                            {
                                pageAdd = Convert.ToInt32(att.Value);
                            }
                        }
                        foreach (FrameAtt att in selFrameAttInfos[j])
                        {
                            if (att.Tag == GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1"))
                            {
                                att.Value = (Convert.ToDouble(att.Value) + a1Add).ToString();
                            }
                            else if (att.Tag == GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode"))
                            {
                                // For 'X-2' the kept code is 'X'. A code that starts with '-' or
                                // has no '-' is left as is.
                                string drawingCode = att.Value;
                                int index = drawingCode.IndexOf('-');
                                if (index > 0)
                                {
                                    att.Value = drawingCode.Substring(0, index);
                                }
                            }
                            else if (att.Tag == GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage"))
                            {
                                att.Value = (Convert.ToInt32(att.Value) + pageAdd).ToString();
                            }
                        }
                        selFrameAttInfos.Remove(selFrameAttInfos[i]);
                        // Removing row i moves the next row into position i, so j is reset to
                        // compare that row with every row after it.
                        j = i;
                    }
                }
            }
        }

        /// <summary>
        /// Changing the type rebuilds the grid from curFrameAtt, which holds drawing frames only.
        /// If shared rows had been used, they are fetched from the server again.
        /// </summary>
        private void cbxDrawCatalog_SelectedValueChanged(object sender, EventArgs e)
        {
            UpDateDwgCatalog();
            if (m_CommonState)
            {
                UpdateDataGridViewData();
                ModifiedIndex();
            }
        }
        /// <summary>
        /// 更新目录表
        /// </summary>
        public void UpDateDwgCatalog() //根据图纸目录配置文件信息配置表头
        {
            // Clearing the columns also empties the rows, so the grid is always rebuilt from
            // scratch.
            m_BatchCreateCatalog.dgv_FrameInfoListView.Columns.Clear(); //清空表头
            DWGCatalogConfig config = CatalogConfigMananger.GetInstance().GetConfigByType(m_BatchCreateCatalog.cbxDrawCatalog.Text);//获取图纸目录的内容
            // For an unknown type, the grid is left without columns and currentColInfo keeps its
            // previous layout.
            if (config != null)
            {
                currentColInfo = config.colInfos; //当前使用的图纸目录的表头
            }
            else
            {
                MessageBox.Show("获取图纸目录配置文件失败！");
                return;
            }
            bool hasIndex = false;
            for (int i = 0; i < currentColInfo.Count; i++) //配置表头
            {
                DataGridViewTextBoxColumn datacolumn = new DataGridViewTextBoxColumn();
                CatalogColumn col = currentColInfo[i];
                int col_Index = 0;
                // A column with children becomes one grid column per child, named Parent_Child, at
                // 10 pixels per width unit. A plain column gets 5 pixels per unit, so a width of
                // 20 gives 100 for a plain column and 200 for a child.
                if (col.IsHasChild) //有子列为拓展列
                {
                    foreach (CatalogColumn subCol in col.SubCatalogColumnLst)
                    {
                        DataGridViewTextBoxColumn dataChildCol = new DataGridViewTextBoxColumn();
                        dataChildCol.Name = col.Name + "_" + subCol.Name;
                        dataChildCol.DataPropertyName = col.Name + "_" + subCol.Name;
                        dataChildCol.HeaderText = col.Name + "_" + subCol.Name;
                        col_Index = m_BatchCreateCatalog.dgv_FrameInfoListView.Columns.Add(dataChildCol);
                        m_BatchCreateCatalog.dgv_FrameInfoListView.Columns[col_Index].Width = 10 * Convert.ToInt32(subCol.Width);
                    }
                }
                else
                {
                    datacolumn.Name = col.Name;
                    datacolumn.DataPropertyName = col.Name;
                    datacolumn.HeaderText = col.Name;
                    col_Index = m_BatchCreateCatalog.dgv_FrameInfoListView.Columns.Add(datacolumn);
                    m_BatchCreateCatalog.dgv_FrameInfoListView.Columns[col_Index].Width = 5 * Convert.ToInt32(col.Width);
                }
                // A column named as the Index or Version label centres its cells and makes
                // bt_Index visible.
                if (col.Name == GlobalData.FrameDefaultAttMge.GetStandardLabel("Index") || col.Name == GlobalData.FrameDefaultAttMge.GetStandardLabel("Version")) //直接在datagridview中操作是知否居中对齐
                {
                    datacolumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    hasIndex = true;
                }

            }
            m_BatchCreateCatalog.bt_Index.Visible = hasIndex; //是否显示序号控件
            //界面刷新
            if (curFrameAtt != null)
            {
                foreach (List<FrameAtt> frameAttInfos in curFrameAtt) //属性逐条赋值
                {
                    int dgrow = m_BatchCreateCatalog.dgv_FrameInfoListView.Rows.Add();
                    int cellIndex = 0;
                    for (int i = 0; i < currentColInfo.Count; i++) //列赋值
                    {
                        foreach (FrameAtt frameAtt in frameAttInfos)
                        {
                            // Matching is by substring of the tag, and every match is appended.
                            // With a column named 图名, tags 图名 and 英文图名 both end up concatenated in
                            // the same cell, in attribute order.
                            if (frameAtt.Tag.Contains(currentColInfo[i].Name))
                            {
                                // The cell is taken at the first grid column built for config
                                // column i. Each child column adds its own grid column.
                                DataGridViewCell dataGridViewCell = m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[dgrow].Cells[cellIndex];
                                dataGridViewCell.Value = dataGridViewCell.Value?.ToString() + frameAtt.Value;
                            }
                        }
                        cellIndex += currentColInfo[i].IsHasChild ? currentColInfo[i].SubCatalogColumnLst.Count : 1;
                    }
                }
            }
            DataGridView dataview = m_BatchCreateCatalog.dgv_FrameInfoListView;
            //序号排序
            if (dataview.Columns["图号"] != null)
            {
                dataview.Sort(dataview.Columns["图号"], ListSortDirection.Ascending);
            }
            // catalogInfos is refreshed after each rebuild, before any user edits.
            GetDataGridViewData();
            ModifiedIndex();
        }

        /// <summary>
        /// 点击使用共通表按钮后，将服务器上的通用表信息添加到目录表
        /// </summary>
        public void UpdateDataGridViewData()
        {
            // Entries come from the server for the current account. A null result adds nothing and
            // leaves m_CommonState unchanged, while an empty list still sets it.
            List<CommonDTO> comments = ServerProjectData.GetCommentInfos(GlobalData.CurUserDTO.Account);
            DWGCatalogConfig config = CatalogConfigMananger.GetInstance().GetConfigByType(m_BatchCreateCatalog.cbxDrawCatalog.Text);
            if (comments != null)
            {
                foreach (var comm in comments)
                {
                    // Rows are appended after the existing rows and are not part of the 图号 sort.
                    int dgrow = m_BatchCreateCatalog.dgv_FrameInfoListView.Rows.Add();
                    int cellIndex = 0;
                    for (int i = 0; i < currentColInfo.Count; i++) //列赋值
                    {
                        // Each column takes the entry's property whose name equals its CommonName.
                        // A null string becomes empty, any other null becomes '0', and a missing
                        // property gives an empty cell. Child columns get the value in their first
                        // cell only, as in UpDateDwgCatalog.
                        PropertyInfo[] properties = comm.GetType().GetProperties();
                        string tem = "";
                        foreach (var property in properties)
                        {
                            if (property.Name == currentColInfo[i].CommonName)
                            {
                                //属性为null情况处理
                                if (property.GetValue(comm,null)==null)
                                {
                                    if (property.PropertyType == typeof(string))
                                    {
                                        tem = "";
                                    }
                                    else
                                    {
                                        tem = 0.ToString();
                                    }
                                }
                                else
                                {
                                    tem = property.GetValue(comm, null).ToString();
                                }
                                break;
                            }
                        }
                        DataGridViewCell dataCell= m_BatchCreateCatalog.dgv_FrameInfoListView.Rows[dgrow].Cells[cellIndex];
                        dataCell.Value = dataCell.Value?.ToString() +tem;
                        cellIndex += currentColInfo[i].IsHasChild ? currentColInfo[i].SubCatalogColumnLst.Count : 1;
                    }
                }
                m_CommonState = true;
            }
        }
        /// <summary>
        /// 关闭窗口时，删除共通表信息
        /// </summary>
        public void DeleteCommonInfos()
        {
            // The delete is sent only when shared rows were used in this dialog.
            if (m_CommonState)
            {
                ServerProjectData.DeleteCommentInfos(GlobalData.CurUserDTO.Account);
            }
        }
        #endregion

        #region 获取可用图纸
        /// <summary>
        /// 获取该节点下的图纸信息
        /// </summary>
        /// <param name="curNode"></param>
        public void GetDrawingInfo(TreeNode curNode)
        {
            // Only nodes tagged with a ProjectFolderDTO contribute drawings, but child nodes are
            // searched either way, so the whole subtree is read.
            ProjectFolderDTO project = curNode.Tag as ProjectFolderDTO;
            if (project != null)//同一项目的节点下文件同属性
            {
                BranchTypes curBranchTypes = FunctionLogic.GetCurBranchTypes(curNode);
                List<DrawingInfoDTO> dtos = FunctionLogic.RefreshDrawings(curNode, curBranchTypes);
                foreach (var dto in dtos)
                {
                    // Drawings not present at the mapped local path are skipped. The dictionary
                    // key stays dto.FilePath, not the local path that was read.
                    string dwgfilepath = FunctionTools.GetSellaNixLocalPath(dto.FilePath);
                    if (!File.Exists(dwgfilepath))
                    {
                        continue;
                    }
                    List<List<FrameAtt>> frameAttInfos = GetDwgFrameAtt(dwgfilepath);
                    m_AllDrawingInfoDic.Add(dto.FilePath, frameAttInfos);
                }
            }
            foreach (TreeNode item in curNode.Nodes)
            {
                GetDrawingInfo(item);
            }
        }

        /// <summary>
        /// 获取dwg图纸目录表属性信息
        /// </summary>
        public List<List<FrameAtt>> GetDwgFrameAtt(string strFullFilePath)
        {
            // Gets a database in one of three ways. If the file is open, the open document's
            // database is used. Otherwise a side database is read from disk, and if reading fails,
            // the file is opened as a document. Only the side database is disposed here, and the
            // using on sideDb does nothing when it is null.
            Database db = null;
            Database sideDb = null;
            Document doc = CADBase.IsDwgOpen(strFullFilePath);
            if (doc != null)//文件已打开
            {
                db = doc.Database;
            }
            else
            {
                bool foreRead = true;
                try
                {
                    db = sideDb = new Database(false, true);
                    // FileShare.ReadWrite lets the file be read while other processes still hold
                    // it open.
                    db.ReadDwgFile(strFullFilePath, System.IO.FileShare.ReadWrite, true, "");
                    // Release the file lock
                    db.CloseInput(true);
                }
                catch (System.Exception)
                {
                    sideDb?.Dispose();
                    sideDb = null;
                    foreRead = false;
                }

                if (!foreRead)
                {
                    doc = CADBase.OpenDwg(strFullFilePath, false);
                    if (doc == null)
                    {
                        // BtnAddLocal_Click reports this exception per file, while GetDrawingInfo
                        // lets it propagate.
                        throw new System.Exception("文件读取失败！");
                    }
                    db = doc.Database;
                }
            }
            //只读取设计区内的图纸信息
            List<ObjectId> frameIDs = CADBase.GetLayoutFrameID(db, true);
            List<List<FrameAtt>> selFrameAttInfos = new List<List<FrameAtt>>();
            // Counts only frames that lack an Index attribute, so those get 1, 2, 3 in frame order
            // while frames with their own Index keep it.
            int drawing = 1;

            // The transaction only reads and is disposed without a commit. The side database is
            // disposed with it.
            using (sideDb)
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId frameID in frameIDs)
                {
                    // Frames failing CADBase.IsTemplateEntity, and blocks whose name contains 封面,
                    // are left out.
                    if (!CADBase.IsTemplateEntity(frameID, db))
                    {
                        continue;
                    }
                    List<FrameAtt> tmpAttList = new List<FrameAtt>();
                    //图框内属性
                    bool hasIndex = false;
                    BlockReference br = frameID.GetObject(OpenMode.ForRead) as BlockReference;
                   
                    if (br.Name.Contains("封面"))
                    {
                        //过滤封面
                        continue;

                    }
                    foreach (ObjectId attrId in br.AttributeCollection)
                    {
                        FrameAtt att = new FrameAtt();
                        AttributeReference attrref = attrId.GetObject(OpenMode.ForRead) as AttributeReference;
                        att.Tag = attrref.Tag;
                        att.Value = attrref.TextString;
                        tmpAttList.Add(att);
                        if (attrref.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")) == 0)
                        {
                            hasIndex = true;
                        }
                    }
                    if (!hasIndex)//赋初值
                    {
                        FrameAtt att = new FrameAtt();
                        att.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("Index");
                        att.Value = drawing.ToString();
                        tmpAttList.Add(att);
                        drawing++;
                    }

                    //其他属性计算
                    FrameAtt actualPageAtt = new FrameAtt();
                    // Each frame starts as one page; MergeSameDwgName adds pages when several
                    // frames share a drawing name.
                    actualPageAtt.Tag = GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage");
                    //实际页数
                    actualPageAtt.Value = "1";
                    tmpAttList.Add(actualPageAtt);

                    //A1折算
                    FrameAtt a1Att = new FrameAtt();
                    a1Att.Tag = GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1");
                    // The third underscore-separated part of the block name is the size passed to
                    // GetA1Count, so 'X_Y_A3' gives 'A3'. A name with fewer than two underscores
                    // throws IndexOutOfRangeException here.
                    string[] bitSize = br.Name.Split('_');
                    string frameType = bitSize[2];
                    a1Att.Value = CADBase.GetA1Count(frameType).ToString();
                    tmpAttList.Add(a1Att);
                    selFrameAttInfos.Add(tmpAttList);
                }
            }
            // Merging runs per file, so frames with the same drawing name in different files stay
            // separate rows.
            MergeSameDwgName(selFrameAttInfos);
            return selFrameAttInfos;
        }
        #endregion

    }
}
