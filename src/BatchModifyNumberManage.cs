/*
 * Lets the user edit drawing numbers in a modeless dialog and writes the changes into attribute
 * values of DWG files on disk. The Load handler copies the constructor's rows into two list views:
 * the old list shows the numbers currently in the files, and the new list is edited by hand or by
 * incrementing from a selected number. Start pairs row i of the old list with row i of the new
 * list, groups the pairs by file path, and rewrites each file once through OpenDwgToModifyNumber.
 * Restore pairs the old list with the constructor's rows, writing the files back and resetting
 * both lists. Both rely on the list views holding the same rows, in the same order, as
 * passInNumbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using MelleRia.Cad.ResourceDialog;

namespace MelleRia.Cad.PlugIn
{
    /*图纸编号批量修改类 2019-04-25*/
    public class BatchModifyManage
    {
        /// <summary>
        /// Created by ShowDialog and set to null when the form closes; every handler reaches the
        /// form's controls through this field.
        /// </summary>
        public BatchModMapNumber m_BatchNumberModify = null;//图号批量修改对象
        /// <summary>
        /// The caller's rows: the original numbers, plus the layout and file path for each row.
        /// Start and Restore read Layout and Path from here by index, and Restore writes these
        /// numbers back.
        /// </summary>
        List<NumberDataInf> passInNumbers = new List<NumberDataInf>();

        public BatchModifyManage(List<NumberDataInf> passInNumbers)
        {
            // Keeps a reference to the caller's list rather than copying it, so the caller's later
            // changes to the list are seen here.
            this.passInNumbers = passInNumbers;
            // This dictionary is kept for the life of this object and is cleared at each start, so
            // a run holds only its own pairs.
            wirteDic = new Dictionary<string, List<List<NumberDataInf>>>();
        }
        /// <summary>
        /// 显示图号批量修改的对话框
        /// </summary>
        /// <returns></returns>
        ///
        public bool ShowDialog()
        {
            try
            {
                // A new form is built on each call, and every handler is attached before the form
                // is shown, so Load can fill the lists from passInNumbers. ShowModelessDialog
                // returns at once, so true means only that the form appeared.
                m_BatchNumberModify = new BatchModMapNumber();
                m_BatchNumberModify.Load += M_BatchNumberModify_Load;
                m_BatchNumberModify.btnStart.Click += btnStart_Click;
                m_BatchNumberModify.btnExit.Click += btnExit_Click;
                m_BatchNumberModify.btnRestore.Click += btnRestore_Click;
                m_BatchNumberModify.btnModifyNumber.Click += btnModifyNumber_Click;
                m_BatchNumberModify.NumberIncreaseModify.Click += NumberIncreaseModify_Click;
                m_BatchNumberModify.lvNewNumbers.ItemSelectionChanged += lvNewNumbers_ItemSelectionChanged;
                m_BatchNumberModify.FormClosed += M_BatchNumberModify_FormClosed;
                m_BatchNumberModify.StartPosition = FormStartPosition.CenterScreen;
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowModelessDialog(m_BatchNumberModify);
                return true;
            }
            catch (System.Exception)
            {
                // Any failure while building or showing the form is reported only by the false
                // return.
                return false;
            }
        }

        private void M_BatchNumberModify_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears the reference so the next ShowDialog builds a new form.
            m_BatchNumberModify = null;
        }

        private void M_BatchNumberModify_Load(object sender, EventArgs e)
        {
            // Both lists start from the same rows, so before any edit each new number equals the
            // old number in the same row.
            AddDataToLvOldNumber(passInNumbers);
            AddDataToLvNewNumber(passInNumbers);
        }

        private void m_BatchAttModefiy_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_BatchNumberModify = null;
        }
        #region 图号修改窗体
        /// <summary>
        /// Refills the old list with one row per entry: the number is the item text and the map
        /// name is the second column. BeginUpdate/EndUpdate stop the control from repainting once
        /// per added item.
        /// </summary>
        private void AddDataToLvOldNumber(List<NumberDataInf> dataInfs)
        {
            m_BatchNumberModify.lvOldNumbers.BeginUpdate();
            m_BatchNumberModify.lvOldNumbers.Items.Clear();
            for (int i = 0; i < dataInfs.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.Text = dataInfs[i].Number;
                item.SubItems.Add(dataInfs[i].MapName);
                m_BatchNumberModify.lvOldNumbers.Items.Add(item);
            }
            m_BatchNumberModify.lvOldNumbers.EndUpdate();
        }
        /// <summary>
        /// Uses the same columns and order as the old list, so row i in both views refers to entry
        /// i of the rows passed in.
        /// </summary>
        private void AddDataToLvNewNumber(List<NumberDataInf> dataInfs)
        {
            m_BatchNumberModify.lvNewNumbers.BeginUpdate();
            m_BatchNumberModify.lvNewNumbers.Items.Clear();
            for (int i = 0; i < dataInfs.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.Text = dataInfs[i].Number;
                item.SubItems.Add(dataInfs[i].MapName);
                m_BatchNumberModify.lvNewNumbers.Items.Add(item);
            }
            m_BatchNumberModify.lvNewNumbers.EndUpdate();

        }
        private void lvNewNumbers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Copies the first selected number into the text box so btnModifyNumber_Click can
            // write an edited value back; with no selection the box is cleared.
            if (m_BatchNumberModify.lvNewNumbers.SelectedIndices.Count > 0)
            {
                m_BatchNumberModify.tbNumber.Text = m_BatchNumberModify.lvNewNumbers.SelectedItems[0].Text;
            }
            else
            {
                m_BatchNumberModify.tbNumber.Text = "";
            }
        }
        //退出按钮事件
        private void btnExit_Click(object sender, EventArgs e)
        {
            // This closes only this dialog.
            m_BatchNumberModify.Close();
        }
        /// <summary>
        /// Numbers rows consecutively, continuing from the first selected row, which keeps its own
        /// value. With one row selected, the user is asked whether every row below it should be
        /// renumbered. With several rows selected, only the other selected rows are renumbered, and
        /// unselected rows between them are left unchanged. Only the new list changes; the files
        /// are not touched until Start.
        /// </summary>
        private void NumberIncreaseModify_Click(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected there is no base number to count from.
                if (m_BatchNumberModify.lvNewNumbers.SelectedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("未能选择起始修改的图号", "选择提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                var selectItem = m_BatchNumberModify.lvNewNumbers.SelectedItems[0];
                var curItemStr = GetNumberPrexAndNumber(selectItem.Text);
                // A number with no trailing digits comes back as an empty list, so this check
                // rejects it.
                if (curItemStr.Count != 2)
                {
                    System.Windows.Forms.MessageBox.Show("所选图号格式不正确，无法为后续图号修改！", "错误提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                if (m_BatchNumberModify.lvNewNumbers.SelectedItems.Count == 1)
                {
                    int index = m_BatchNumberModify.lvNewNumbers.Items.IndexOf(selectItem);
                    // With a single selection on the last row there are no rows below to renumber.
                    if (index == m_BatchNumberModify.lvNewNumbers.Items.Count - 1)
                    {
                        MessageBox.Show("当前所选图号为最后一条记录，无法继续递增！", "图号递增", MessageBoxButtons.OK);
                        return;
                    }
                }
                string prex = curItemStr[0];
                string number = curItemStr[1];
                int numLen = number.Length;
                // Points at the row just below the selection; the selected row itself is not
                // rewritten.
                int curIndex = m_BatchNumberModify.lvNewNumbers.Items.IndexOf(selectItem) + 1;
                // Convert.ToInt32 throws when the digit run exceeds int range; the catch at the
                // end turns that into a message box.
                int newNumInt = Convert.ToInt32(number) + 1;
                string curNumStr = "";
                if (m_BatchNumberModify.lvNewNumbers.SelectedItems.Count == 1)
                {
                    if (MessageBox.Show("是否将当前所选图号下方的记录全部递增？", "图号递增", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    {
                        m_BatchNumberModify.lvNewNumbers.BeginUpdate();
                        for (int i = curIndex; i < m_BatchNumberModify.lvNewNumbers.Items.Count; i++)
                        {
                            // Example: selected "A-098", so numLen is 3 and newNumInt starts at
                            // 99. The rows below become A-099, A-100, A-101. PadLeft only widens
                            // shorter strings, so "7" becomes "007", but a value that outgrows the
                            // width stays longer.
                            curNumStr = (newNumInt++).ToString();
                            if (curNumStr.Length < numLen)
                            {
                                curNumStr = curNumStr.PadLeft(numLen, '0');
                            }
                            // SubItems[0] is the item's own text, so this replaces the number
                            // column and leaves the map name unchanged.
                            m_BatchNumberModify.lvNewNumbers.Items[i].SubItems[0].Text = prex + curNumStr;
                        }
                        m_BatchNumberModify.lvNewNumbers.EndUpdate();
                    }
                }
                else
                {
                    m_BatchNumberModify.lvNewNumbers.BeginUpdate();
                    // Starts at 1 because SelectedItems[0] supplies the base number.
                    for (int i = 1; i < m_BatchNumberModify.lvNewNumbers.SelectedItems.Count; i++)
                    {
                        curNumStr = (newNumInt++).ToString();
                        if (curNumStr.Length < numLen)
                        {
                            curNumStr = curNumStr.PadLeft(numLen, '0');
                        }
                        m_BatchNumberModify.lvNewNumbers.SelectedItems[i].SubItems[0].Text = prex + curNumStr;
                    }
                    m_BatchNumberModify.lvNewNumbers.EndUpdate();
                }
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("修改图号发生错误，请联系技术支持！", "修改提示");
            }
        }
        /// <summary>
        /// 快速取出本行图号的前缀，与后面的数字序列
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private List<string> GetNumberPrexAndNumber(string number)
        {
            // Returns a two-element list [prefix, trailing digits], or an empty list. The loop
            // scans from the end while the characters are ASCII 0-9, collecting them in reverse;
            // they are reversed back, and everything before them becomes the prefix. Example:
            // "XY12-034" collects '4','3','0' to give "034", with prefix "XY12-". "A1B" has no
            // trailing digit and returns empty. An all-digit number returns an empty prefix.
            List<string> numStr = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(number))
                {
                    return numStr;
                }
                int curIndex = number.Length - 1;//确定下一位
                List<char> arrayChar = new List<char>();
                for (int i = curIndex; i >= 0; i--)
                {
                    if (number[i] >= '0' && number[i] <= '9')
                    {
                        arrayChar.Add(number[i]);
                    }
                    else
                    {
                        break;
                    }
                }
                // No trailing digits: the empty list tells the caller the number cannot be
                // incremented.
                if (arrayChar.Count == 0)
                {
                    return numStr;
                }
                string prex = "";
                string numAddStr = "";
                for (int i = arrayChar.Count - 1; i >= 0; i--)
                {
                    numAddStr += arrayChar[i].ToString();
                }
                for (int i = 0; i < number.Length - numAddStr.Length; i++)
                {
                    prex += number[i].ToString();
                }
                numStr.Add(prex);
                numStr.Add(numAddStr);
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("程序执行发生错误，请联系技术支持！", "修改提示");
            }
            return numStr;
        }
        //图号修改按钮事件
        private void btnModifyNumber_Click(object sender, EventArgs e)
        {
            // Writes the text box into the first selected row of the new list only. An empty box
            // is refused, so a number cannot be blanked this way.
            if (string.IsNullOrEmpty(m_BatchNumberModify.tbNumber.Text))
            {
                System.Windows.Forms.MessageBox.Show("当前文本框中的内容为空，无法继续修改！", "输入提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            // With no selected row there is nowhere to write, and no message is shown.
            if (m_BatchNumberModify.lvNewNumbers.SelectedItems.Count == 0)
            {
                return;
            }
            m_BatchNumberModify.lvNewNumbers.BeginUpdate();
            var selectItem = m_BatchNumberModify.lvNewNumbers.SelectedItems[0];
            selectItem.SubItems[0].Text = m_BatchNumberModify.tbNumber.Text;
            m_BatchNumberModify.lvNewNumbers.EndUpdate();
        }
        #endregion

        /// <summary>
        /// Maps each DWG path to its list of [old, new] pairs, so each file is opened once per run
        /// however many rows it has.
        /// </summary>
        Dictionary<string, List<List<NumberDataInf>>> wirteDic = new Dictionary<string, List<List<NumberDataInf>>>();

        /// <summary>
        /// Loads the file into a separate database without opening it in the editor, then visits
        /// only block records that are layouts. In each block reference it looks at attributes
        /// whose tag equals one literal or contains another. It compares each such attribute
        /// against the pairs recorded for the same layout name, and replaces an exact match of the
        /// old number with the new one. Exceptions are caught here, so a caller looping over files
        /// goes on to the next file.
        /// </summary>
        public static void OpenDwgToModifyNumber(string fileName, List<List<NumberDataInf>> codeList)
        {
            try
            {
                //打开一个新的dbx
                using (Database db = new Database(false, true))
                {
                    // CloseInput(true) reads the whole drawing into memory and releases the file,
                    // which lets SaveAs below write over the same path.
                    db.ReadDwgFile(fileName, FileShare.ReadWrite, true, "");
                    db.CloseInput(true);

                    using (Transaction transaction = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = transaction.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                        foreach (ObjectId id in bt)
                        {
                            BlockTableRecord btr = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
                            if (!btr.IsLayout)
                            {
                                continue;
                            }
                            Layout layout = btr.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                            string layoutName = layout.LayoutName;
                            foreach (ObjectId bjectId in btr)
                            {
                                DBObject dbObj = transaction.GetObject(bjectId, OpenMode.ForRead);
                                if (!(dbObj is BlockReference))
                                { continue; }
                                dbObj.UpgradeOpen();
                                BlockReference attsDefinition = dbObj as BlockReference;

                                foreach (ObjectId id1 in attsDefinition.AttributeCollection)//根据图块的名称确定图块的类型
                                {
                                    AttributeReference attribute = id1.GetObject(OpenMode.ForRead) as AttributeReference;
                                    // Only attributes with a matching tag are numbers; other
                                    // attributes are never rewritten.
                                    if ((attribute.Tag.CompareTo("图号") == 0) || (attribute.Tag.Contains("图纸目录号")))
                                    {
                                        foreach (List<NumberDataInf> item in codeList)
                                        {
                                            // A layout mismatch keeps a number from being changed
                                            // on a layout other than the one recorded for it;
                                            // pairs whose old and new numbers are equal need no
                                            // write.
                                            if (item[0].Layout != layoutName || item[0].Number == item[1].Number)
                                            { continue; }
                                            // Pairs are tried in list order against the
                                            // attribute's current value. With pairs A1→A2 and then
                                            // A2→A3 on one layout, an attribute reading A1 ends as
                                            // A3.
                                            if (attribute.TextString == item[0].Number)
                                            {
                                                attribute.UpgradeOpen();
                                                attribute.TextString = item[1].Number;
                                                attribute.DowngradeOpen();
                                            }
                                        }
                                    }
                                }
                                dbObj.DowngradeOpen();
                            }
                        }
                        // Commits before SaveAs so the edited values are in what gets written out.
                        transaction.Commit();
                    }
                    // Overwrites the original path in AC1021 format, whatever format the file was
                    // in before.
                    db.SaveAs(fileName, true, DwgVersion.AC1021, db.SecurityParameters);
                }
            }
            catch (System.Exception)
            {
                // The error is shown and the method returns normally, so the loop in Start or
                // Restore continues with the next file.
                System.Windows.Forms.MessageBox.Show("程序执行发生错误，请联系技术支持！", "修改提示");
            }
        }

        /// <summary>
        /// 图号修改启动执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                //根据初始化数量，重新构建修改字典
                m_BatchNumberModify.progressBar1.Value = 0;
                // The progress bar is split into three parts: 0–20 while building pairs, 20–90
                // while writing files, and 90–100 while refreshing the list.
                int count = 1;
                //数据校验与字典的构造
                wirteDic.Clear();
                // Indexes both list views by i, so each view must still hold at least
                // passInNumbers.Count rows in the original order.
                for (int i = 0; i < passInNumbers.Count; i++)
                {
                    ListViewItem item = m_BatchNumberModify.lvOldNumbers.Items[i];
                    NumberDataInf dataInfOld = new NumberDataInf();
                    dataInfOld.Number = item.SubItems[0].Text;
                    dataInfOld.MapName = item.SubItems[1].Text;
                    // Layout and Path come from the passed-in rows because the list views show
                    // only number and map name.
                    dataInfOld.Layout = passInNumbers[i].Layout;
                    dataInfOld.Path = passInNumbers[i].Path;


                    ListViewItem item1 = m_BatchNumberModify.lvNewNumbers.Items[i];
                    NumberDataInf dataInfNew = new NumberDataInf();
                    dataInfNew.Number = item1.SubItems[0].Text;
                    dataInfNew.MapName = item1.SubItems[1].Text;
                    dataInfNew.Layout = passInNumbers[i].Layout;
                    dataInfNew.Path = passInNumbers[i].Path;

                    List<NumberDataInf> exchange = new List<NumberDataInf>() { dataInfOld, dataInfNew };
                    // Groups by path; rows from the same file go into one list in row order.
                    if (!wirteDic.ContainsKey(dataInfOld.Path))
                    {
                        wirteDic.Add(dataInfOld.Path, new List<List<NumberDataInf>>() { exchange });
                    }
                    else
                    {
                        wirteDic[dataInfOld.Path].Add(exchange);
                    }
                    // Example with 4 rows: the bar reads 5, 10, 15, 20.
                    m_BatchNumberModify.progressBar1.Value = (int)(20 * (count++) / (passInNumbers.Count * 1.0));
                }
                count = 1;
                foreach (var item in wirteDic)
                {
                    OpenDwgToModifyNumber(item.Key, item.Value);
                    // Example with 2 files: the bar reads 55, then 90.
                    m_BatchNumberModify.progressBar1.Value = 20 + (int)(70.0 * (count++) / wirteDic.Keys.Count);
                }
                //刷新当前界面的图号显示
                List<NumberDataInf> newRowDataOld = new List<NumberDataInf>();
                count = 1;
                foreach (var item in wirteDic)
                {
                    foreach (var item1 in item.Value)
                    {
                        // The new side of each pair becomes the old list's content, so a second
                        // Start treats the just-written numbers as the current ones. Rows come
                        // back grouped by path, so the old list stays aligned with passInNumbers
                        // only when each file's rows are adjacent in it.
                        newRowDataOld.Add(item1[1]);
                    }
                    m_BatchNumberModify.progressBar1.Value = 90 + (int)(10 * (count++) / (wirteDic.Keys.Count * 1.0));
                }
                AddDataToLvOldNumber(newRowDataOld);
                m_BatchNumberModify.progressBar1.Value = 100;
                System.Windows.Forms.MessageBox.Show("图号批量修改完成！");
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("批量修改图号发生错误，请联系技术支持！", "修改提示");
            }
        }
        /// <summary>
        /// 图号还原启动执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRestore_Click(object sender, EventArgs e)
        {
            try
            {
                //根据初始化数量，重新构建修改字典
                m_BatchNumberModify.progressBar1.Value = 0;
                // Uses a local dictionary, so wirteDic from the last Start is left as it was.
                int count = 1;
                //数据校验与字典的构造
                Dictionary<string, List<List<NumberDataInf>>> restoreDic = new Dictionary<string, List<List<NumberDataInf>>>();
                for (int i = 0; i < passInNumbers.Count; i++)
                {
                    ListViewItem item = m_BatchNumberModify.lvOldNumbers.Items[i];
                    NumberDataInf dataInfOld = new NumberDataInf();
                    dataInfOld.Number = item.SubItems[0].Text;
                    dataInfOld.MapName = item.SubItems[1].Text;
                    dataInfOld.Layout = passInNumbers[i].Layout;
                    dataInfOld.Path = passInNumbers[i].Path;

                    // Pairs the number the old list shows as current with the original passed-in
                    // row, so each file goes back to the value it had when the dialog opened.
                    List<NumberDataInf> exchange = new List<NumberDataInf>() { dataInfOld, passInNumbers[i] };
                    if (!restoreDic.ContainsKey(dataInfOld.Path))
                    {
                        restoreDic.Add(dataInfOld.Path, new List<List<NumberDataInf>>() { exchange });
                    }
                    else
                    {
                        restoreDic[dataInfOld.Path].Add(exchange);
                    }
                    m_BatchNumberModify.progressBar1.Value = (int)(20 * (count++) / (passInNumbers.Count * 1.0));
                }
                count = 1;

                foreach (var item in restoreDic)
                {
                    OpenDwgToModifyNumber(item.Key, item.Value);
                    m_BatchNumberModify.progressBar1.Value = 20 + (int)(70.0 * (count++) / restoreDic.Keys.Count);
                }
                //刷新当前界面的图号显示
                List<NumberDataInf> newRowDataOld = new List<NumberDataInf>();
                count = 1;
                foreach (var item in restoreDic)
                {
                    foreach (var item1 in item.Value)
                    {
                        newRowDataOld.Add(item1[1]);
                    }
                    m_BatchNumberModify.progressBar1.Value = 90 + (int)(10 * (count++) / (passInNumbers.Count * 1.0));
                }

                // Both lists are reset to the original rows, which also discards any unsaved edits
                // in the new list.
                AddDataToLvOldNumber(newRowDataOld);
                AddDataToLvNewNumber(newRowDataOld);

                m_BatchNumberModify.progressBar1.Value = 100;
                System.Windows.Forms.MessageBox.Show("图号已还原到初始状态！");
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("还原图号发生错误，请联系技术支持！", "修改提示");
            }
        }
    }

    /// <summary>
    /// 图号批量修改类
    /// </summary>
    public class NumberDataInf
    {
        /// <summary>
        /// 图号
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 图名
        /// </summary>
        public string MapName { get; set; }
        /// <summary>
        /// 布局
        /// </summary>
        public string Layout { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string Path { get; set; }
    }
}
