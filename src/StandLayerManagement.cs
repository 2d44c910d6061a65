/*
 * Runs a modal editor for standard layer definitions, which are grouped in a tree: a root node
 * (level 0), majors under it (level 1) and rules under each major (level 2). The data lives in the
 * LayerTableXmlManager singleton, whose m_LayerMajorInfo list seeds the tree and whose node Tags
 * hold LayerMajorInfo or LayerRuleInfo objects. Selecting a rule loads its layers into the grid,
 * and grid edits are written back through SaveRuleInfoToXML, which pushes the grid into the
 * selected rule, re-reads the store and re-tags the nodes. Tree edits call the store first, then
 * Read, then patch the tree locally, while import and export move layers between the grid and the
 * active drawing via ArxLayer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwColor = ZwSoft.ZwCAD.Colors.Color;
using DrawingColor = System.Drawing.Color;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Every handler here reads the m_layerManager field, so they only work after
    /// StandLayerManagementCmd has created the dialog.
    /// </summary>
    public class StandLayerManagement
    {
        /// <summary>
        /// Starts as null and is replaced by a new dialog on each run of the command; it is shared
        /// by all handlers below.
        /// </summary>
        private LayerManagerDlg m_layerManager = null;      // 标准图层管理界面
        /// <summary>
        /// Refreshes the store before building the dialog, so the Load handler builds the tree from
        /// current data, then wires every handler before the dialog is shown.
        /// </summary>
        public void StandLayerManagementCmd()
        {
            try
            {
                LayerTableXmlManager.GetInstance().Refresh();// 获取最新的标准图层信息

                m_layerManager = new LayerManagerDlg();     // 实例化标准图层管理界面

                #region 标准图层管理界面事件
                // Load fires while ShowDialog is running, so this subscription has to come before
                // ShowDialog or the tree would stay empty.
                m_layerManager.Load += new EventHandler(m_layerManager_Load);
                m_layerManager.LayerGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(LayerGridView_CellMouseDown);
                m_layerManager.LayerGridView.CellValidating += new DataGridViewCellValidatingEventHandler(LayerGridView_CellValidating);

                m_layerManager.MajorTree.DoubleClick += new EventHandler(MajorTree_DoubleClick);
                m_layerManager.MajorTree.AfterLabelEdit += new NodeLabelEditEventHandler(MajorTree_AfterLabelEdit);
                m_layerManager.MajorTree.AfterSelect += new TreeViewEventHandler(MajorTree_AfterSelect);

                m_layerManager.AddMajorBt.Click += new EventHandler(AddMajorBt_Click);
                m_layerManager.AddRuleBt.Click += new EventHandler(AddRuleBt_Click);
                m_layerManager.DeleteMajorOrRuleBt.Click += new EventHandler(DeleteMajorOrRuleBt_Click);
                m_layerManager.AddLayerBt.Click += new EventHandler(AddLayerBt_Click);
                m_layerManager.DeleteLayerBt.Click += new EventHandler(DeleteLayerBt_Click);
                m_layerManager.CloseBt.Click += new EventHandler(CloseBt_Click);
                m_layerManager.Savebt.Click += new EventHandler(Savebt_Click);
                m_layerManager.ImportLayerBt.Click += new EventHandler(ImportLayerBt_Click);
                m_layerManager.ExportBt.Click += new EventHandler(ExportBt_Click);
                #endregion
                // Blocks until the dialog closes; errors raised while building or showing it go to
                // the CAD alert box.
                m_layerManager.ShowDialog();
            }
            catch (System.Exception ex)
            {
                Application.ShowAlertDialog(ex.Message);
            }
        }
        #region Event
        /// <summary>
        /// 标准图层管理界面加载事件
        /// </summary>
        public void m_layerManager_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Later handlers cast node.Tag to LayerMajorInfo or LayerRuleInfo, so the tree
                // built here is where those Tag objects come from.
                m_layerManager.BuildTreeNode(LayerTableXmlManager.GetInstance().m_LayerMajorInfo); // 显示记录 
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 标准图层名输入时合法性验证
        /// </summary>
        public void LayerGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                // Only column 0, the layer name, is checked; edits in other columns pass without
                // validation.
                if (e.ColumnIndex != 0) return;
                // FormattedValue is the text the user typed and has not yet been committed to the
                // cell.
                string layerName = e.FormattedValue.ToString();
                if (string.IsNullOrEmpty(layerName))
                    throw new System.Exception("未输入标准图层名！");

                // "0" is refused as a name, in line with the import handler, which skips drawing
                // layer "0".
                if (layerName == "0")
                    throw new System.Exception("标准图层名不能为\"0\"！");

                if (FunctionTools.LayerNameHasSpecialCharacters(layerName))
                    throw new System.Exception("您输入的标准图层名含有非法字符！");

                // Compares against the committed names of the other rows and skips the row being
                // edited. string.Compare is case-sensitive here, so "Wall" and "wall" do not
                // collide.
                foreach (DataGridViewRow row in m_layerManager.LayerGridView.Rows)
                {
                    if (row.Index == e.RowIndex) continue;

                    string layerName1 = row.Cells[0].Value.ToString();
                    if (string.Compare(layerName, layerName1) != 0) continue;

                    throw new System.Exception("该图层名在当前规则中已存在！");
                }
            }
            catch (System.Exception ex)
            {
                // Any failed check lands here; setting Cancel keeps the cell in edit mode until a
                // valid name is entered or the edit is undone.
                e.Cancel = true;
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 设置控件（图层名或不可见、可释图、可锁定、颜色、线型、线宽、是否打印）值
        /// </summary>
        public void LayerGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Ignores right clicks and clicks on the column header row or the row header
                // column, which report index -1.
                if (e.Button == MouseButtons.Right || e.RowIndex == -1 || e.ColumnIndex == -1)
                    return;

                int i = e.ColumnIndex;
                // Clicks on columns 0, 7 and 9 change nothing here: column 0 is edited as text,
                // and column 7 is written only by the colour case below.
                if (i == 0 || i == 7 || i == 9)
                    return;

                // Reads the row as it stands before the click, so each toggle case below shows and
                // stores the opposite of the current flag.
                LayerInfo standLayerInfo = m_layerManager.Row2Layer(m_layerManager.LayerGridView.Rows[e.RowIndex]);

                switch (i)
                {
                    // Trace: if IsOff is true, the cell gets image 2 and Tag false; if IsOff is
                    // false, it gets image 3 and Tag true. The Tag carries the new flag value as a
                    // bool.
                    case 1://可见性
                        if (standLayerInfo.IsOff)
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[2];
                        else
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[3];
                        m_layerManager.LayerGridView[i, e.RowIndex].Tag = (!standLayerInfo.IsOff);
                        break;
                    // Frozen state follows the same flip pattern, with image 4 when currently
                    // frozen and 5 otherwise.
                    case 2://是否冻结
                        if (standLayerInfo.IsFrozen)
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[4];
                        else
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[5];
                        m_layerManager.LayerGridView[i, e.RowIndex].Tag = (!standLayerInfo.IsFrozen);
                        break;
                    // Locked state follows the same flip pattern, with image 6 when currently
                    // locked and 7 otherwise.
                    case 3://是否锁定
                        if (standLayerInfo.IsLocked)
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[6];
                        else
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[7];
                        m_layerManager.LayerGridView[i, e.RowIndex].Tag = (!standLayerInfo.IsLocked);
                        break;
                    case 4://颜色
                        // If the colour dialog is cancelled the cell is left unchanged, but the
                        // save below still runs.
                        ZwSoft.ZwCAD.Windows.ColorDialog cDialog = new ZwSoft.ZwCAD.Windows.ColorDialog();
                        if (cDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ZwColor zwColor = cDialog.Color;

                            // The cell shows a 100×20 bitmap filled with the chosen colour instead
                            // of text.
                            System.Drawing.Bitmap showColor = new System.Drawing.Bitmap(100, 20);
                            System.Drawing.Graphics showColorGraphic = System.Drawing.Graphics.FromImage(showColor);
                            System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(zwColor.ColorValue);
                            showColorGraphic.FillRectangle(solidBrush, new System.Drawing.Rectangle(0, 0, 100, 20));

                            m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Value = showColor;
                            // The Tag keeps the colour as its ARGB integer in decimal text, for
                            // example opaque red gives "-65536".
                            m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Tag = zwColor.ColorValue.ToArgb().ToString();
                            // Column 7 gets the colour index as text, so index 1 becomes
                            // "Color_1".
                            m_layerManager.LayerGridView[7, e.RowIndex].Value = "Color_" + zwColor.ColorIndex.ToString();
                        }
                        break;
                    case 5://线型
                        // The linetype picker is offered only when a drawing is active; with no
                        // document the click does nothing apart from the save below.
                        ZwSoft.ZwCAD.ApplicationServices.Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                        if (doc != null)
                        {
                            ZwSoft.ZwCAD.Windows.LinetypeDialog linetypDlg = new ZwSoft.ZwCAD.Windows.LinetypeDialog();
                            if (linetypDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // GetLineTypeName turns the picked linetype into the name text
                                // stored in the cell.
                                m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Value = ToolFun.GetLineTypeName(linetypDlg.Linetype, null);
                            }
                        }
                        break;
                    case 6://线宽
                        ZwSoft.ZwCAD.Windows.LineWeightDialog lineWightDialog = new ZwSoft.ZwCAD.Windows.LineWeightDialog();
                        if (lineWightDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            int lineWeight = (int)lineWightDialog.LineWeight;
                            // The three special enum values get Chinese labels (default, by block,
                            // by layer). Any other value is in hundredths of a millimetre and is
                            // shown as a decimal plus " mm".
                            switch (lineWeight)
                            {
                                case (int)ZwSoft.ZwCAD.DatabaseServices.LineWeight.ByLineWeightDefault:
                                    m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Value = "默认";
                                    break;
                                case (int)ZwSoft.ZwCAD.DatabaseServices.LineWeight.ByBlock:
                                    m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Value = "随块";
                                    break;
                                case (int)ZwSoft.ZwCAD.DatabaseServices.LineWeight.ByLayer:
                                    m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Value = "随层";
                                    break;
                                default:
                                    // Example: a LineWeight of 211 gives 2.11 and the cell reads
                                    // "2.11 mm"; 25 gives "0.25 mm".
                                    double temp = lineWeight / 100.0;
                                    m_layerManager.LayerGridView[e.ColumnIndex, e.RowIndex].Value = temp.ToString() + " mm";
                                    break;
                            }
                        }
                        break;
                    // Here the image order is reversed from the other toggles: image 9 is shown
                    // when currently plottable, 8 otherwise, and the Tag holds the flipped flag.
                    case 8://是否打印
                        if (standLayerInfo.IsPlottable)
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[9];
                        else
                            m_layerManager.LayerGridView[i, e.RowIndex].Value = m_layerManager.Images.Images[8];
                        m_layerManager.LayerGridView[i, e.RowIndex].Tag = (!standLayerInfo.IsPlottable);
                        break;
                }

                // 修改之后直接保存到Xml文件
                try
                {
                    // Saves after every click that reaches the switch, even when a picker was
                    // cancelled. It has its own try so a save failure is reported on its own.
                    SaveRuleInfoToXML();
                }
                catch (System.Exception ex)
                {
                    Application.ShowAlertDialog(ex.Message);
                }

            }
            catch (System.Exception ex)
            {
                Application.ShowAlertDialog(ex.Message);
            }
        }
        /// <summary>
        /// 修改标准图层专业或规则名（双击Tree节点）
        /// </summary>
        public void MajorTree_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                TreeNode node = m_layerManager.MajorTree.SelectedNode;
                // Level 0 is the root, which cannot be renamed; only majors and rules enter label
                // edit.
                if (node.Level == 0) return;

                // The label edit finishes in MajorTree_AfterLabelEdit, which checks the name and
                // writes it to the store.
                node.BeginEdit();
            }
            catch (System.Exception ex)
            {
                Application.ShowAlertDialog(ex.Message);
            }
        }
        /// <summary>
        /// 修改标准图层专业或规则名（对话框界面回车）
        /// </summary>
        public void MajorTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // A null or empty label cancels the edit and keeps the old text; TreeView gives a
                // null Label when the user leaves the text unchanged or presses Escape.
                if (string.IsNullOrEmpty(e.Label))
                {
                    e.CancelEdit = true;
                    return;
                }

                TreeNode node = e.Node;
                // An unchanged name is a no-op and avoids a needless store write.
                if (node.Text == e.Label) return;
                if (node.Level == 1)                        // 专业
                {
                    string newMajorName = e.Label;          // 新专业名

                    // Any major node that already has the new name blocks the rename.
                    TreeNode node1 = m_layerManager.GetMajorTreeNode(newMajorName);
                    if (node1 != null)
                    {
                        MessageBox.Show("无效的专业名！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.CancelEdit = true;
                        return;
                    }

                    // The Tag object is renamed after the store and Read, so later handlers that
                    // read the Tag see the new name. The node Text itself is set by the TreeView
                    // once the handler returns without CancelEdit.
                    LayerMajorInfo layerMajorInfo = node.Tag as LayerMajorInfo;
                    string prevMajorName = layerMajorInfo.Major; // 修改前的专业名

                    // 此方法执行后立即刷新（m_LayerMajorInfo）
                    LayerTableXmlManager.GetInstance().ReMajorName(prevMajorName, newMajorName);
                    // 重新读取
                    LayerTableXmlManager.GetInstance().Read();

                    // 更新树（部分刷新）
                    layerMajorInfo.Major = newMajorName;
                    node.Tag = layerMajorInfo;
                }

                // A major rename is caught by the previous block and never reaches this one,
                // because the checks are on Level and each node has only one.
                if (node.Level == 2)                        // 规则名
                {
                    TreeNode parentNode = node.Parent;

                    string newRuleName = e.Label;           // 新规则名

                    // The duplicate search is limited to the parent major, so the same rule name
                    // may exist under different majors.
                    TreeNode node1 = m_layerManager.GetRuleNode(parentNode, newRuleName);
                    if (node1 != null)
                    {
                        MessageBox.Show("无效的规则名！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.CancelEdit = true;
                        return;
                    }

                    LayerRuleInfo layerRuleInfo = node.Tag as LayerRuleInfo;
                    string prevRuleName = layerRuleInfo.RuleName; // 修改前的规则名

                    // 此方法执行后立即刷新（m_LayerMajorInfo）
                    LayerTableXmlManager.GetInstance().ReRuleName(parentNode.Text, prevRuleName, newRuleName);

                    // 重新读取
                    LayerTableXmlManager.GetInstance().Read();

                    // 更新树（部分刷新）
                    layerRuleInfo.RuleName = newRuleName;
                    node.Tag = layerRuleInfo;
                }
            }
            catch (System.Exception ex)
            {
                Application.ShowAlertDialog(ex.Message);
            }
        }
        /// <summary>
        /// 选择专业或规则切换列表
        /// </summary>
        public void MajorTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // For a rule node, that rule's layers go into a new list. Any other level leaves
                // the list empty, which clears the grid, and the four layer buttons are enabled
                // only for rules.
                TreeNode selectedNode = m_layerManager.MajorTree.SelectedNode;
                List<LayerInfo> standLayerInfoList = new List<LayerInfo>();
                if (selectedNode.Level == 2)
                {
                    LayerRuleInfo standLayerRuleInfo = selectedNode.Tag as LayerRuleInfo;
                    // Copying into a new list keeps the grid's list apart from the rule's list,
                    // but the LayerInfo objects themselves are the same ones held in the Tag.
                    foreach (LayerInfo standLayerInfo in standLayerRuleInfo.listLayerInfo)
                    {
                        standLayerInfoList.Add(standLayerInfo);
                    }

                    m_layerManager.DeleteLayerBt.Enabled = true;
                    m_layerManager.AddLayerBt.Enabled = true;
                    m_layerManager.ExportBt.Enabled = true;
                    m_layerManager.ImportLayerBt.Enabled = true;
                }
                else
                {
                    m_layerManager.AddLayerBt.Enabled = false;
                    m_layerManager.DeleteLayerBt.Enabled = false;
                    m_layerManager.ImportLayerBt.Enabled = false;
                    m_layerManager.ExportBt.Enabled = false;
                }

                // 刷新列表记录
                m_layerManager.UpdataGridView(standLayerInfoList);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 增加标准图层专业
        /// </summary>
        public void AddMajorBt_Click(object sender, EventArgs e)
        {
            try
            {
                // Substring(0, 2) keeps the two-character prefix, and the loop appends 1, 2, 3…
                // until no major has that name. For example, if "专业1" and "专业2" exist, the new
                // major is "专业3".
                string newMajorName = "专业";
                int index = 0;
                do
                {
                    index++;
                    newMajorName = newMajorName.Substring(0, 2) + index.ToString();
                }
                while (m_layerManager.GetMajorTreeNode(newMajorName) != null);

                LayerMajorInfo layerMajorInfo = new LayerMajorInfo();
                layerMajorInfo.Major = newMajorName;
                // An empty rule list lets AddRuleBt_Click add to this Tag object later without a
                // null check.
                layerMajorInfo.listLayerRuleInfo = new List<LayerRuleInfo>();

                // 这些方法执行后立即刷新（m_LayerMajorInfo）
                LayerTableXmlManager.GetInstance().AddMajor(newMajorName);

                // 刷新Treeview
                TreeNode node = m_layerManager.AppendMajorNode(layerMajorInfo);
                // Expands whichever node was selected before the append, then moves the selection
                // to the new major.
                node.TreeView.SelectedNode.Expand();
                node.TreeView.SelectedNode = node;

                // 重新读取
                LayerTableXmlManager.GetInstance().Read();

                // Puts the new node straight into label edit, so the default name can be replaced
                // at once through MajorTree_AfterLabelEdit.
                node.BeginEdit();
            }
            catch (System.Exception)
            {
                
            }
        }

        /// <summary>
        /// 增加标准图层规则
        /// </summary>
        public void AddRuleBt_Click(object sender, EventArgs e)
        {
            try
            {
                // 弹出对话框
                AddLayerRule dlg = new AddLayerRule(LayerTableXmlManager.GetInstance().m_LayerMajorInfo, m_layerManager.MajorTree.SelectedNode.Text);
                // Checks run inside the OK handler; each early return leaves the dialog open so
                // the user can correct the input.
                dlg.BtnOK.Click += (sender1, e1) =>
                {
                    string majorName = dlg.MajorName;
                    string ruleName = dlg.RuleName;

                    if (string.IsNullOrEmpty(majorName))
                    {
                        MessageBox.Show("未选择专业！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (string.IsNullOrEmpty(ruleName))
                    {
                        MessageBox.Show("未输入规则名！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    // 获取当前专业规则
                    TreeNode majorTreeNode = m_layerManager.GetMajorTreeNode(majorName);
                    // An unknown major or a rule name already under it returns without a message,
                    // and the dialog stays open.
                    if (majorTreeNode == null) return;
                    TreeNode ruleNode = m_layerManager.GetRuleNode(majorTreeNode, ruleName);
                    if (ruleNode != null) return;

                    // 添加规则信息
                    LayerRuleInfo layerRuleInfo = new LayerRuleInfo();
                    layerRuleInfo.RuleName = ruleName;
                    layerRuleInfo.listLayerInfo = new List<LayerInfo>();

                    // 添加规则对象到当前标准规则表中
                    LayerTableXmlManager.GetInstance().AddRule(majorName, ruleName);
                    // 重新读取
                    LayerTableXmlManager.GetInstance().Read();

                    // 选中新添加的规则对象
                    TreeNode node = m_layerManager.AppendRuleNode(majorTreeNode, layerRuleInfo);
                    node.TreeView.SelectedNode.Expand();
                    node.TreeView.SelectedNode = node;

                    // 更新树
                    LayerMajorInfo layerMajorInfo = majorTreeNode.Tag as LayerMajorInfo;
                    // Appends to the major's Tag list so the Tag mirrors the store without
                    // rebuilding the tree.
                    layerMajorInfo.listLayerRuleInfo.Add(layerRuleInfo);
                    majorTreeNode.Tag = layerMajorInfo;

                    // Starts the label edit on the new rule, then closes the dialog, which ends
                    // its ShowDialog.
                    node.BeginEdit();
                    dlg.Close();
                };
                dlg.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 删除标准图层专业或规则
        /// </summary>
        public void DeleteMajorOrRuleBt_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode selectedNode = m_layerManager.MajorTree.SelectedNode;
                if (selectedNode == null)
                    throw new System.Exception("请选择删除对象！");

                // Only level 1 and level 2 nodes are handled; a selected root falls through both
                // checks and nothing is deleted.
                if (selectedNode.Level == 1)    // 专业
                {
                    string majorName = selectedNode.Text;

                    // Cancelling the confirmation leaves both the store and the tree untouched.
                    if (System.Windows.Forms.MessageBox.Show("确认删除\"" + majorName + "\"专业及包含的标准图层信息吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;

                    LayerTableXmlManager.GetInstance().DeleteMajor(majorName);
                    // 重新读取
                    LayerTableXmlManager.GetInstance().Read();

                    // 更新树
                    m_layerManager.MajorTree.Nodes[0].Nodes.Remove(selectedNode);
                    
                }
                if (selectedNode.Level == 2)    // 规则
                {
                    TreeNode parentNode = selectedNode.Parent;
                    string majorName = parentNode.Text;
                    string ruleName = selectedNode.Text;
                    
                    if (System.Windows.Forms.MessageBox.Show("确认删除\"" + ruleName + "\"标准图层信息吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;

                    // 这些方法执行后立即刷新（m_LayerMajorInfo）
                    LayerTableXmlManager.GetInstance().DeleteRule(majorName, ruleName);
                    
                    // 重新读取
                    LayerTableXmlManager.GetInstance().Read();

                    // The rule node is removed from its own major's children once the store has
                    // been re-read.
                    parentNode.Nodes.Remove(selectedNode);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 增加标准图层
        /// </summary>
        public void AddLayerBt_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode selectedNode = m_layerManager.MajorTree.SelectedNode;
                // Layers can only be added while a rule is selected, because the grid then shows
                // that rule.
                if (selectedNode == null || selectedNode.Level != 2)
                    throw new System.Exception("请选择一个要添加标准图层的规则！");

                TreeNode parentNode = selectedNode.Parent;
                string majorName = parentNode.Text;
                string ruleName = selectedNode.Text;

                // Uses the same numbering scheme as majors: "图层1", "图层2"… until GetRowByName finds
                // no row with that name in the grid.
                string newLayerName = "图层";
                int index = 0;
                do
                {
                    index++;
                    newLayerName = newLayerName.Substring(0, 2) + index.ToString();
                }
                while (m_layerManager.GetRowByName(newLayerName) != null);

                // The row is added to the grid first; the save below then writes the whole grid
                // into the selected rule.
                m_layerManager.AppendGridViewRow(new LayerInfo(newLayerName));

                // 修改之后直接保存到Xml文件
                SaveRuleInfoToXML();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 删除标准图层
        /// </summary>
        public void DeleteLayerBt_Click(object sender, EventArgs e)
        {
            try
            {
                // Removes the selected rows from the grid only. The store picks up the removal on
                // the next SaveRuleInfoToXML, which runs from Save, a handled cell click or adding
                // a layer.
                if (m_layerManager.LayerGridView.SelectedRows.Count == 0)
                    throw new System.Exception("请选择一个标准图层记录！");

                TreeNode selectedNode = m_layerManager.MajorTree.SelectedNode;
                if (selectedNode == null) return;

                foreach (DataGridViewRow row in m_layerManager.LayerGridView.SelectedRows)
                {
                    m_layerManager.LayerGridView.Rows.Remove(row);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 退出
        /// </summary>
        public void CloseBt_Click(object sender, System.EventArgs e)
        {
            // Closing the dialog ends the ShowDialog call in StandLayerManagementCmd.
            m_layerManager.Close();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Savebt_Click(object sender, System.EventArgs e)
        {
            try
            {
                // 保存到Xml文件
                SaveRuleInfoToXML();
            }
            catch (System.Exception ex)
            {
                Application.ShowAlertDialog(ex.Message);
            }
        }
        /// <summary>
        /// 从图纸导入图层定义
        /// </summary>
        public void ImportLayerBt_Click(object sender, EventArgs e)//目的图层导入
        {
            try
            {
                TreeNode selectedNode = m_layerManager.MajorTree.SelectedNode;
                // Imported layers go into the grid, which only holds a rule's layers when a rule
                // is selected.
                if (selectedNode == null || selectedNode.Level != 2)
                    throw new System.Exception("请选择您要导入图层的规则！");

                List<LayerInfo> listLayer = ArxLayer.GetLayerInfoFromDwg(false);        // 获取活动文档全部图层
                // If the drawing has no layers, the handler returns without showing the picker or
                // a message.
                if (listLayer.Count == 0) return;

                PelDestLayer dlg = new PelDestLayer(listLayer);
                // Setting DialogResult before Close makes ShowDialog return OK, which the check
                // below needs.
                dlg.BtnOK.Click += (sender1, e1) =>
                {
                    dlg.DialogResult = DialogResult.OK;
                    dlg.Close();
                };

                DialogResult eventArgs = dlg.ShowDialog();
                if (eventArgs != DialogResult.OK)
                {
                    return;
                }

                // 遍历选择的图层
                if (dlg.DestLayerGridView.SelectedRows.Count == 0)
                {
                    return;
                }
                
                // Each selected drawing layer is added to the grid. Layer "0" is skipped, and a
                // name clash asks whether to overwrite; declining skips that layer.
                foreach (DataGridViewRow row in dlg.DestLayerGridView.SelectedRows)
                {
                    LayerInfo destLayerInfo = dlg.Row2Layer(row);
                    if (destLayerInfo.strLayerName == "0")                                         // 跳过图层0
                    {
                        continue;
                    }

                    // 获取当前专业规则
                    DataGridViewRow sameNameRow = m_layerManager.GetRowByName(destLayerInfo.strLayerName);

                    // 判断当前专业规则图层名冲突
                    int rowIndex = 0;
                    if (sameNameRow != null)
                    {
                        if (System.Windows.Forms.MessageBox.Show("当前图层规则中已存在图层名为\"" + destLayerInfo.strLayerName + "\"的图层定义" + "\n" +
                                "点击【确定】覆盖，点击【取消】跳过", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                        {
                            continue;
                        }

                        rowIndex = sameNameRow.Index;

                        // 直接删除已经存在的标准图层定义
                        m_layerManager.LayerGridView.Rows.Remove(sameNameRow);
                    }

                    // 添加标准图层信息到m_layerManager.LayerGridView
                    m_layerManager.InsertGridViewRow(destLayerInfo, rowIndex);
                }

                // The rows reach the store only on a later SaveRuleInfoToXML. This message is
                // shown even when every selected layer was skipped.
                MessageBox.Show("从当前图纸导入图层成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 向图纸导出图层定义
        /// </summary>
        public void ExportBt_Click(object sender, EventArgs e)
        {
            try
            {
                List<LayerInfo> listLayer = new List<LayerInfo>();       // 所有图层
                // Only the selected grid rows are sent; with no selection an empty list is passed.
                foreach (DataGridViewRow row in m_layerManager.LayerGridView.SelectedRows)
                {
                    listLayer.Add(m_layerManager.Row2Layer(row));
                }

                ArxLayer.SetLayerInfoToDwg(listLayer, true);            // 更新活动文档全部图层

                MessageBox.Show("向当前图纸导入图层成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #endregion
        #region 功能
        /// <summary>
        /// 保存规则信息到Xml文件
        /// </summary>
        public void SaveRuleInfoToXML()
        {
            // Writes the grid into the store for the selected rule, re-reads it, and re-tags the
            // nodes. Without a selected rule it returns silently.
            try
            {
                TreeNode ruleNode = m_layerManager.MajorTree.SelectedNode;
                if (ruleNode == null || ruleNode.Level != 2) return;

                TreeNode majorNode = ruleNode.Parent;
                string strMajorName = majorNode.Text;
                string strRuleName = ruleNode.Text;

                #region 保存规则信息
                // 这个方法执行后会立即刷新(m_LayerMajorInfo)
                LayerTableXmlManager.GetInstance().UpXMLData(
                    m_layerManager.GetMajorLayers(),
                    strMajorName,
                    strRuleName);
                // After this Read the store holds new objects, so the node Tags would otherwise
                // point at the old ones.
                LayerTableXmlManager.GetInstance().Read();

                // 更新树（部分刷新）
                LayerMajorInfo majorInfo = LayerTableXmlManager.GetInstance().m_LayerMajorInfo.Find(x => x.Major.Equals(strMajorName));
                majorNode.Tag = majorInfo;

                LayerRuleInfo ruleInfo = majorInfo.listLayerRuleInfo.Find(x => x.RuleName.Equals(strRuleName));
                ruleNode.Tag = ruleInfo;

                #endregion
            }
            catch (System.Exception)
            {
                // Rethrows so each caller shows the error in its own way; a bare throw keeps the
                // original stack trace.
                throw;
            }

        }

        #endregion
    }
}
