/*
 * Runs a modal dialog for viewing, filtering, adding, editing, deleting, importing, exporting and
 * applying layer rules of two kinds, RuleType.XrefedByHost (shown as "引用") and RuleType.Extracted
 * (shown as "提资"), held by the LayerXrefXmlManager singleton. XrefLayerManagementCmd refreshes the
 * two managers, fills the combos and the grid, wires every button handler to the new dialog and
 * shows it. Each grid row is four read-only cells: type label, host major, xref major and rule
 * name. The handlers read these cells back through Row2Layer and turn the label back into a
 * RuleType. Add and Modify open a LayerRuleSettingDlg whose cell clicks are handled by
 * RuLayerGridView_CellMouseDown. Ok and Apply call Save, Import also saves at once, and Cancel
 * refreshes the manager instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;


using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Colors;

using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using Exception = System.Exception;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Holds the two dialogs this code drives and hosts all their event handlers, so every handler
    /// depends on the fields being set by the methods that open the dialogs.
    /// </summary>
    class XrefLayerManagement
    {
        /// <summary>
        /// Replaced by a new dialog on each XrefLayerManagementCmd call. Every handler and both
        /// row-filling methods write to this instance, so it must be created before any of them
        /// runs.
        /// </summary>
        public LayerXrefManagerDlg m_layerXrefManager;
        /// <summary>
        /// Static and replaced each time Add or Modify opens the rule editor.
        /// RuLayerGridView_CellMouseDown reads it, so the field must point at the open editor when
        /// that handler fires.
        /// </summary>
        static public LayerRuleSettingDlg m_LayerRuleSetting;

        // 图层提资/引用规则设置
        public void XrefLayerManagementCmd()
        {
            // Both managers are refreshed before any of their lists or maps are read below.
            LayerXrefXmlManager.GetInstance().Refresh();
            LayerTableXmlManager.GetInstance().Refresh();

            //图层转换规则设置界面初始化
            List<string> subjectItems = new List<string>();
            // Adds one subject entry per major in the order LayerTableXmlManager lists them, with
            // no de-duplication.
            foreach (LayerMajorInfo temp in LayerTableXmlManager.GetInstance().m_LayerMajorInfo)
            {
                subjectItems.Add(temp.Major);
            }
            // Rule names of both types go into the rule-name combo, each name once.
            List<string> ruleItems = LayerXrefXmlManager.GetInstance().GetRuleName(MelleRia.Cad.Common.RuleType.XrefedByHost);
            // FindAll keeps the Extracted order and drops names already present, e.g. XrefedByHost
            // ["A","B"] and Extracted ["B","C"] give ["A","B","C"].
            ruleItems.AddRange(LayerXrefXmlManager.GetInstance().GetRuleName(MelleRia.Cad.Common.RuleType.Extracted).FindAll(n => !ruleItems.Contains(n)));

            // The dialog has to exist before InitLayerRules runs, because those calls add rows to
            // its grid.
            m_layerXrefManager = new LayerXrefManagerDlg(subjectItems, ruleItems);

            // XrefedByHost rows are appended first, then Extracted rows, so the unfiltered grid
            // always lists the "引用" rules above the "提资" rules.
            InitLayerRules(MelleRia.Cad.Common.RuleType.XrefedByHost);
            InitLayerRules(MelleRia.Cad.Common.RuleType.Extracted);

            // Handlers are attached to this freshly built dialog only, so a handler never fires
            // for a dialog from an earlier call.
            m_layerXrefManager.SearchXrefLayerBt.Click += new EventHandler(SearchXrefLayerBt_Click);
            m_layerXrefManager.ImportXrefLayerBt.Click += new EventHandler(ImportXrefLayerBt_Click);
            m_layerXrefManager.ExportXrefLayerBt.Click += new EventHandler(ExportXrefLayerBt_Click);
            m_layerXrefManager.ApplyRuleXrefLayerBt.Click += new EventHandler(ApplyRuleXrefLayerBt_Click);
            m_layerXrefManager.AddXrefLayerBt.Click += new EventHandler(AddXrefLayerBt_Click);
            m_layerXrefManager.ModifyXrefLayerBt.Click += new EventHandler(ModifyXrefLayerBt_Click);
            m_layerXrefManager.DelXrefLayerBt.Click += new EventHandler(DelXrefLayerBt_Click);

            m_layerXrefManager.OkXrefLayerBt.Click += new EventHandler(OkXrefLayerBt_Click);
            m_layerXrefManager.ApplyXrefLayerBt.Click += new EventHandler(ApplyXrefLayerBt_Click);
            m_layerXrefManager.CancelXrefLayerBt.Click += new EventHandler(CancelXrefLayerBt_Click);

            // Blocks until the dialog is closed by Ok or Cancel (or the window itself). Edits made
            // in the meantime live in the manager until a Save.
            m_layerXrefManager.ShowDialog();
        }

        /// <summary>
        /// Filtered fill that searches the XrefedByHost map, then the Extracted map; an empty filter
        /// value matches everything.
        /// </summary>
        public void UpdateLayerRules(string hostMajor, string xrefMajor, string xrefRule)
        {
                // Neither this overload nor the typed one clears the grid; callers clear it first
                // or the filtered rows are appended to what is already shown.
                Dictionary<string, List<MelleRia.Cad.Common.LayerTableInfo>> dicXrefInfo = LayerXrefXmlManager.GetInstance().GetLayerRuleMap(MelleRia.Cad.Common.RuleType.XrefedByHost);
            UpdateLayerRules(MelleRia.Cad.Common.RuleType.XrefedByHost, hostMajor, xrefMajor, xrefRule, dicXrefInfo);
            // Runs the same filters over the Extracted map, so matching rows of both types appear,
            // XrefedByHost rows first.
            UpdateLayerRules(MelleRia.Cad.Common.RuleType.Extracted, hostMajor, xrefMajor, xrefRule, LayerXrefXmlManager.GetInstance().GetLayerRuleMap(MelleRia.Cad.Common.RuleType.Extracted));
        }
        /// <summary>
        /// Appends one row per LayerTableInfo that passes all three filters: the dictionary key
        /// must equal hostMajor, m_Subject must equal xrefMajor and m_RuleName must equal xrefRule,
        /// with each filter skipped when empty. For example, hostMajor "A", xrefMajor "" and
        /// xrefRule "R1" keep only the entries under key "A" named "R1".
        /// </summary>
        public void UpdateLayerRules(MelleRia.Cad.Common.RuleType Type, string hostMajor, string xrefMajor, string xrefRule,
                        Dictionary<string, List<MelleRia.Cad.Common.LayerTableInfo>> dicXrefInfo)
        {
            string RuleType = string.Empty;
            // These two labels are what the Apply, Modify and Delete handlers compare against
            // later; they check only for "引用" and treat any other label as Extracted, so the
            // strings must stay in step.
            if (Type == MelleRia.Cad.Common.RuleType.Extracted)
            {
                RuleType = "提资";
            }
            else
            {
                RuleType = "引用";
            }
            foreach (var install in dicXrefInfo)
            {
                // The host filter drops a whole key and all its entries at once, before any
                // per-entry filter is tried.
                if (!string.IsNullOrEmpty(hostMajor) && install.Key != hostMajor)
                {
                    continue;
                }
              
                    foreach (LayerTableInfo table in install.Value)
                    {
                        //专业过滤
                        if (!string.IsNullOrEmpty(xrefMajor) &&
                            table.m_Subject != xrefMajor)
                        {
                            continue;//跳过
                        }
                        //规则过滤
                        if (!string.IsNullOrEmpty(xrefRule) &&
                            table.m_RuleName != xrefRule)
                        {
                            continue;//跳过
                        }
                        // Cell order is type, host major, xref major, rule name. The handlers read
                        // layer[0] to layer[3] from Row2Layer in that order, so this order must
                        // match.
                        DataGridViewRow dgvRow = new DataGridViewRow();
                        //第一列提资或引用
                        DataGridViewTextBoxCell cellType = new DataGridViewTextBoxCell();
                        cellType.Value = RuleType;
                        dgvRow.Cells.Add(cellType);
                        cellType.ReadOnly = true;
                        //第二列图档专业
                        DataGridViewTextBoxCell cellInstall = new DataGridViewTextBoxCell();
                        cellInstall.Value = install.Key;
                        dgvRow.Cells.Add(cellInstall);
                        cellInstall.ReadOnly = true;
                        //第三列外参专业
                        DataGridViewTextBoxCell cellSub = new DataGridViewTextBoxCell();
                        cellSub.Value = table.m_Subject;
                        dgvRow.Cells.Add(cellSub);
                        cellSub.ReadOnly = true;
                        //第四列规则名称
                        DataGridViewTextBoxCell cellName = new DataGridViewTextBoxCell();
                        cellName.Value = table.m_RuleName;
                        dgvRow.Cells.Add(cellName);
                        cellName.ReadOnly = true;

                        // Rows are appended to the end, so the grid order follows the dictionary's
                        // enumeration order and then each list's order.
                        m_layerXrefManager.XreftView.Rows.Add(dgvRow);
                    }
                
            }
        }
        /// <summary>
        /// Unfiltered fill of one rule type from the manager's current map; it appends without
        /// clearing the grid.
        /// </summary>
        public void InitLayerRules(MelleRia.Cad.Common.RuleType Type)
        {
            Dictionary<string, List<MelleRia.Cad.Common.LayerTableInfo>> dicXrefInfo = LayerXrefXmlManager.GetInstance().GetLayerRuleMap(Type);
            InitLayerRules(Type, dicXrefInfo);
        }
        /// <summary>
        /// Builds exactly the same four-cell rows as the filtered UpdateLayerRules, but with no
        /// filters. Any change to the columns has to be made in both methods to keep Row2Layer's
        /// indices valid.
        /// </summary>
        public void InitLayerRules(MelleRia.Cad.Common.RuleType Type,
                Dictionary<string, List<MelleRia.Cad.Common.LayerTableInfo>> dicXrefInfo)
        {
            string RuleType = string.Empty;
            if (Type == MelleRia.Cad.Common.RuleType.Extracted)
            {
                RuleType = "提资";
            }
            else
            {
                RuleType = "引用";
            }

            // Each key is a host major, and every LayerTableInfo in its list becomes one row.
            foreach (var install in dicXrefInfo)
            {
                foreach (LayerTableInfo table in install.Value)
                {
                    DataGridViewRow dgvRow = new DataGridViewRow();
                    //第一列提资或引用
                    DataGridViewTextBoxCell cellType = new DataGridViewTextBoxCell();
                    cellType.Value = RuleType;
                    dgvRow.Cells.Add(cellType);
                    cellType.ReadOnly = true;
                    //第二列图档专业
                    DataGridViewTextBoxCell cellInstall = new DataGridViewTextBoxCell();
                    cellInstall.Value = install.Key;
                    dgvRow.Cells.Add(cellInstall);
                    cellInstall.ReadOnly = true;
                    //第三列外参专业
                    DataGridViewTextBoxCell cellSub = new DataGridViewTextBoxCell();
                    cellSub.Value = table.m_Subject;
                    dgvRow.Cells.Add(cellSub);
                    cellSub.ReadOnly = true;
                    //第四列规则名称
                    DataGridViewTextBoxCell cellName = new DataGridViewTextBoxCell();
                    cellName.Value = table.m_RuleName;
                    dgvRow.Cells.Add(cellName);
                    cellName.ReadOnly = true;

                    m_layerXrefManager.XreftView.Rows.Add(dgvRow);
                }
            }
        }
        /// <summary>
        /// Rebuilds the grid from the three combo texts: the host combo, the xref combo and the
        /// rule-name combo.
        /// </summary>
        public void SearchXrefLayerBt_Click(Object sender, EventArgs e)
        {
            // With all three filters empty the result is the same as UpdateLayerRules with empty
            // filters would give, because empty values match everything; both paths list every
            // rule of both types.
            if (string.IsNullOrEmpty(m_layerXrefManager.HostCb.Text) &&
                string.IsNullOrEmpty(m_layerXrefManager.XrefCb.Text) &&
                string.IsNullOrEmpty(m_layerXrefManager.XrefRuleCb.Text))
            {
                //如果都为空，初始化为全查询
                m_layerXrefManager.XreftView.Rows.Clear();
                InitLayerRules(MelleRia.Cad.Common.RuleType.XrefedByHost);
                InitLayerRules(MelleRia.Cad.Common.RuleType.Extracted);
            }
            else
            {
                m_layerXrefManager.XreftView.Rows.Clear();
                // Update repaints the emptied grid before the filtered rows are added.
                m_layerXrefManager.XreftView.Update();
                UpdateLayerRules(m_layerXrefManager.HostCb.Text, m_layerXrefManager.XrefCb.Text, m_layerXrefManager.XrefRuleCb.Text);
            }
        }
        /// <summary>
        /// Replaces the rule data with the contents of a chosen XML file and saves it at once,
        /// rather than waiting for Ok or Apply.
        /// </summary>
        public void ImportXrefLayerBt_Click(Object sender, EventArgs e)
        {
            string strFileName = null;
            OpenFileDialog dlg = new OpenFileDialog();
            // The dialog filters to *.xml, but the user can still type another name, hence the
            // extension check below.
            dlg.Filter = "LayerXref Files (*.xml)|*.xml||";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                //检查文件的扩展名
                string strExtension = System.IO.Path.GetExtension(dlg.FileName);
                // ToLower lets ".XML" and ".Xml" pass; any other extension stops the import with a
                // prompt before any data is touched.
                if (false == strExtension.ToLower().Equals(".xml"))
                {
                    MessageBox.Show("请选择xml文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                strFileName = dlg.FileName.ToString();

                // Both maps are emptied before ReadFromFile, so entries held before the import are
                // not kept alongside what the file adds.
                LayerXrefXmlManager.GetInstance().m_layerXrefMap.Clear();
                LayerXrefXmlManager.GetInstance().m_layerShareMap.Clear();
                LayerXrefXmlManager.GetInstance().ReadFromFile(strFileName);
                // Save is called here directly, so the imported rules are persisted even if the
                // dialog is later cancelled.
                LayerXrefXmlManager.GetInstance().Save();

                // Host and xref filters go back to their first item; the rule-name combo is left
                // as it was.
                m_layerXrefManager.HostCb.SelectedIndex = 0;
                m_layerXrefManager.XrefCb.SelectedIndex = 0;
                m_layerXrefManager.XreftView.Rows.Clear();
                m_layerXrefManager.XreftView.Update();

                // The grid is reloaded in full from the imported data, XrefedByHost rows first.
                InitLayerRules(MelleRia.Cad.Common.RuleType.XrefedByHost);//更新datagridView的显示
                InitLayerRules(MelleRia.Cad.Common.RuleType.Extracted);
            }

        }
        /// <summary>
        /// Writes the manager's current data, including unsaved edits, to a user-chosen path
        /// through SaveAs. The name is used as entered, with no extension check.
        /// </summary>
        public void ExportXrefLayerBt_Click(Object sender, EventArgs e)
        {
            string strFileName = null;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "LayerXref Files (*.xml)|*.xml||";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                strFileName = dlg.FileName.ToString();
                // Only a confirmed dialog writes anything; cancelling leaves no file.
                LayerXrefXmlManager.GetInstance().SaveAs(strFileName);
            }
        }
        /// <summary>
        /// Takes the single selected grid row, finds its LayerTableInfo by type, host major, xref
        /// major and rule name, and hands its layer infos to ArxLayer.SetXrefLayerInfoToDwg.
        /// </summary>
        public void ApplyRuleXrefLayerBt_Click(Object sender, EventArgs e)
        {
            try
            {
                // Exactly one selected row is required; zero or several rows get a prompt and
                // nothing is applied.
                if (m_layerXrefManager.XreftView.SelectedRows.Count != 1)
                {
                    MessageBox.Show("请选择一个引用规则", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                List<string> layer = new List<string>();
                m_layerXrefManager.Row2Layer(m_layerXrefManager.XreftView.SelectedRows[0], ref layer);
                MelleRia.Cad.Common.RuleType Type = new MelleRia.Cad.Common.RuleType();
                // Only the "引用" label maps to XrefedByHost; "提资" or any other text falls through
                // to Extracted.
                if (layer[0].CompareTo("引用") == 0)
                {
                    Type = MelleRia.Cad.Common.RuleType.XrefedByHost;
                }
                else
                {
                    Type = MelleRia.Cad.Common.RuleType.Extracted;
                }
                string HostMajor = layer[1];
                string XrefMajor = layer[2];
                string XrefRuleName = layer[3];
                // The four cell values form the lookup key. Any exception from the lookup or from
                // applying the result ends in the single alert in the catch.
                MelleRia.Cad.Common.LayerTableInfo layerInfo = LayerXrefXmlManager.GetInstance().GetLayerTableInfo(Type, HostMajor, XrefMajor, XrefRuleName);

                ArxLayer.SetXrefLayerInfoToDwg(layerInfo.m_LayerInfos);
            }
            catch
            {
                // The catch takes every exception and shows a fixed message, so the underlying
                // error text is not shown.
                Application.ShowAlertDialog("图层转换规则设置失败！");
            }
        }
        /// <summary>
        /// Creates a rule for the host and xref majors chosen in the combos, edited in a
        /// LayerRuleSettingDlg that is seeded with the standard layer rules of the xref major.
        /// </summary>
        public void AddXrefLayerBt_Click(Object sender, EventArgs e)
        {
            // Both majors are required because they form the storage key and the standard-rule
            // lookup; the rule-name combo may be empty.
            if (string.IsNullOrEmpty(m_layerXrefManager.HostCb.Text) ||
                string.IsNullOrEmpty(m_layerXrefManager.XrefCb.Text))
            {
                MessageBox.Show("引用与被引用专业不为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            List<MelleRia.Cad.Common.LayerRuleInfo> listLayerRuleInfo = new List<MelleRia.Cad.Common.LayerRuleInfo>();
            // Finds the standard layer rules for the xref major. If several entries share that
            // major, the last one wins.
            foreach (var item in LayerTableXmlManager.GetInstance().m_LayerMajorInfo)
            {
                if (item.Major.Equals(m_layerXrefManager.XrefCb.Text))
                {
                    listLayerRuleInfo = item.listLayerRuleInfo;
                }
            }
            // Zero standard rules stops here, which also keeps SelectedIndex = 0 below from
            // running on an empty combo.
            if (listLayerRuleInfo.Count == 0)
            {
                MessageBox.Show("被引用专业下无初始图层配置！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            
            MelleRia.Cad.Common.RuleType Type = new MelleRia.Cad.Common.RuleType();
            // The type comes from TypeCb: "引用" gives XrefedByHost and any other text gives
            // Extracted.
            if (m_layerXrefManager.TypeCb.Text.CompareTo("引用") == 0)
            {
                Type = MelleRia.Cad.Common.RuleType.XrefedByHost;
            }
            else
            {
                Type = MelleRia.Cad.Common.RuleType.Extracted;
            }
            //二维协调设置窗口
            m_LayerRuleSetting = new LayerRuleSettingDlg();
            m_LayerRuleSetting.label_major.Text = m_layerXrefManager.XrefCb.Text + "图层规则:";
            // Attaches the cell-click handler that edits layer properties in the editor grid. It
            // reads the static field set on the line above.
            m_LayerRuleSetting.RuLayerGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(RuLayerGridView_CellMouseDown);
            m_LayerRuleSetting.m_XrefedStdRuleInfos = listLayerRuleInfo;//标准库图层规则
            foreach (var item in listLayerRuleInfo)
            {
                m_LayerRuleSetting.cbo_majorLayerRule.Items.Add(item.RuleName);//标准库图层规则
            }
            m_LayerRuleSetting.cbo_majorLayerRule.SelectedIndex = 0;
            // If a rule already exists for this type, host, xref major and the current rule-name
            // combo text, its layers are loaded into the editor. Otherwise the editor opens
            // without preloaded layers.
            MelleRia.Cad.Common.LayerTableInfo layer = LayerXrefXmlManager.GetInstance().GetLayerTableInfo(Type, m_layerXrefManager.HostCb.Text, m_layerXrefManager.XrefCb.Text, m_layerXrefManager.XrefRuleCb.Text);
            if (layer != null)
            {
                m_LayerRuleSetting.m_XrefRuleLayerInfo = layer.m_LayerInfos;
                m_LayerRuleSetting.UpdataGridView(m_LayerRuleSetting.m_XrefRuleLayerInfo, LayerRuleSettingInfo.Xreferenced);
            }

            if (m_LayerRuleSetting.ShowDialog() == DialogResult.OK)
            {
                //关于协调层表的增删改查，直接使用属性XmlBaseManager类中的.Save()实现数据持久化
                layer = new MelleRia.Cad.Common.LayerTableInfo();
                layer.m_Major = m_layerXrefManager.HostCb.Text;
                layer.m_Subject = m_layerXrefManager.XrefCb.Text;
                layer.m_RuleName = m_LayerRuleSetting.XrefRuleName.Text;
                layer.m_LayerInfos = m_LayerRuleSetting.m_XrefRuleLayerInfo;
                LayerXrefXmlManager.GetInstance().AddLayerTable(Type, m_layerXrefManager.HostCb.Text, layer);

                m_layerXrefManager.XreftView.Rows.Clear();
                m_layerXrefManager.XreftView.Update();
                // The grid is cleared and refilled with only the rows matching the new rule's
                // host, xref major and name, across both types.
                UpdateLayerRules(layer.m_Major, layer.m_Subject, layer.m_RuleName);//添加新增的规则，不进行初始map赋值

                //更新下拉列表的“规则名称”
                if (!m_layerXrefManager.XrefRuleCb.Items.Contains(layer.m_RuleName))
                {
                    m_layerXrefManager.XrefRuleCb.Items.Add(layer.m_RuleName);
                }
            }
        }
        /// <summary>
        /// Edits the rule in the one selected row with the same LayerRuleSettingDlg as Add. The key
        /// comes from the row's cells instead of the combos.
        /// </summary>
        public void ModifyXrefLayerBt_Click(Object sender, EventArgs e)
        {
            //每次只修改一条规则
            if (m_layerXrefManager.XreftView.SelectedRows.Count != 1)
            {
                MessageBox.Show("请选择一个引用规则", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            //双击列表中的某一条规则进入二维协调编辑界面
            List<string> layer = new List<string>();
            // layer[0..3] are the type label, host major, xref major and rule name, in the order
            // the row-filling methods add them.
            m_layerXrefManager.Row2Layer(m_layerXrefManager.XreftView.SelectedRows[0], ref layer);
            MelleRia.Cad.Common.RuleType Type = new MelleRia.Cad.Common.RuleType();
            if (layer[0].CompareTo("引用") == 0)
            {
                Type = MelleRia.Cad.Common.RuleType.XrefedByHost;
            }
            else
            {
                Type = MelleRia.Cad.Common.RuleType.Extracted;
            }
            string HostMajor = layer[1];
            string XrefMajor = layer[2];
            string XrefRuleName = layer[3];
            List<MelleRia.Cad.Common.LayerRuleInfo> listLayerRuleInfo = new List<MelleRia.Cad.Common.LayerRuleInfo>();
            foreach (var item in LayerTableXmlManager.GetInstance().m_LayerMajorInfo)
            {
                if (item.Major.Equals(XrefMajor))
                {
                    listLayerRuleInfo = item.listLayerRuleInfo;
                }
            }
            // With no standard rules for the row's xref major the editor is not opened, even
            // though the rule itself exists.
            if (listLayerRuleInfo.Count == 0)
            {
                MessageBox.Show("被引用专业下无初始图层配置！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            //二维协调设置窗口
            m_LayerRuleSetting = new LayerRuleSettingDlg();
            m_LayerRuleSetting.label_major.Text = XrefMajor + "图层规则:";
            m_LayerRuleSetting.RuLayerGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(RuLayerGridView_CellMouseDown);
            m_LayerRuleSetting.m_XrefedStdRuleInfos = listLayerRuleInfo;//标准库图层规则
            foreach (var item in listLayerRuleInfo)
            {
                m_LayerRuleSetting.cbo_majorLayerRule.Items.Add(item.RuleName);//标准库图层规则
            }
            m_LayerRuleSetting.cbo_majorLayerRule.SelectedIndex = 0;
            // When the stored rule is found, its layers are loaded into the editor and its name is
            // shown.
            MelleRia.Cad.Common.LayerTableInfo layer1 = LayerXrefXmlManager.GetInstance().GetLayerTableInfo(Type, HostMajor, XrefMajor, XrefRuleName);
            if (layer1 != null)
            {
                m_LayerRuleSetting.XrefRuleName.Text = XrefRuleName;
                // The name box is locked, and the save below reuses XrefRuleName, so any text in
                // the box has no effect on the stored name.
                m_LayerRuleSetting.XrefRuleName.ReadOnly = true;
                m_LayerRuleSetting.m_XrefRuleLayerInfo = layer1.m_LayerInfos;
                m_LayerRuleSetting.UpdataGridView(m_LayerRuleSetting.m_XrefRuleLayerInfo, LayerRuleSettingInfo.Xreferenced);
            }

            if (m_LayerRuleSetting.ShowDialog() == DialogResult.OK)
            {
                //关于协调层表的增删改查，直接使用属性XmlBaseManager类中的.Save()实现数据持久化
                layer1 = new MelleRia.Cad.Common.LayerTableInfo();
                layer1.m_Major = HostMajor;
                layer1.m_Subject = XrefMajor;
                layer1.m_RuleName = XrefRuleName;
                layer1.m_LayerInfos = m_LayerRuleSetting.m_XrefRuleLayerInfo;
                LayerXrefXmlManager.GetInstance().AddLayerTable(Type, HostMajor, layer1);

                m_layerXrefManager.XreftView.Rows.Clear();
                m_layerXrefManager.XreftView.Update();
                // Afterwards the grid shows only rows matching the edited rule's key, not the
                // previous search result.
                UpdateLayerRules(HostMajor, XrefMajor, XrefRuleName);
            }
        }
        /// <summary>
        /// Removes every selected row's rule from the manager, then reloads the grid unfiltered.
        /// </summary>
        public void DelXrefLayerBt_Click(Object sender, EventArgs e)
        {
            //删除单个规则
            foreach (DataGridViewRow row in m_layerXrefManager.XreftView.SelectedRows)
            {
                List<string> layer = new List<string>();
                // Rows are read and removed from the manager inside the loop, but the grid itself
                // is not changed until the loop ends, so SelectedRows stays stable while it is
                // enumerated.
                m_layerXrefManager.Row2Layer(row, ref layer);
                MelleRia.Cad.Common.RuleType Type = new MelleRia.Cad.Common.RuleType();
                if (layer[0].CompareTo("引用") == 0)
                {
                    Type = MelleRia.Cad.Common.RuleType.XrefedByHost;
                }
                else
                {
                    Type = MelleRia.Cad.Common.RuleType.Extracted;
                }
                string HostMajor = layer[1];
                string XrefMajor = layer[2];
                string XrefRuleName = layer[3];
                // The removal key is the same four values the row was built from. An unmatched key
                // is passed on to RemoveLayerTable as is.
                LayerXrefXmlManager.GetInstance().RemoveLayerTable(Type, HostMajor, XrefMajor, XrefRuleName);
            }
            //更新表格
            m_layerXrefManager.XreftView.Rows.Clear();
            // After deleting, the full list of both types is shown and the search filters are
            // ignored.
            InitLayerRules(MelleRia.Cad.Common.RuleType.XrefedByHost);
            InitLayerRules(MelleRia.Cad.Common.RuleType.Extracted);
            // Update repaints after the rows of both types have been re-added.
            m_layerXrefManager.XreftView.Update();
        }

        /// <summary>
        /// Persists the manager's data, then closes the main dialog and sets its result to OK.
        /// </summary>
        public void OkXrefLayerBt_Click(Object sender, EventArgs e)
        {
            //图层提资/引用规则设置保存
            LayerXrefXmlManager.GetInstance().Save();
            m_layerXrefManager.Close();
            m_layerXrefManager.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Persists without closing, so later edits can still be saved by Ok or Apply, or left
        /// unsaved by Cancel.
        /// </summary>
        public void ApplyXrefLayerBt_Click(Object sender, EventArgs e)
        {
            //应用保存设置
            LayerXrefXmlManager.GetInstance().Save();
        }
        /// <summary>
        /// Unlike Ok, nothing is saved; the manager is refreshed before the dialog closes with a
        /// Cancel result.
        /// </summary>
        public void CancelXrefLayerBt_Click(Object sender, EventArgs e)
        {
            // 刷新除原来的保存的文件
            LayerXrefXmlManager.GetInstance().Refresh();

            m_layerXrefManager.Close();
            m_layerXrefManager.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Edits one cell of the layer-rule editor grid on a left or middle click and writes the
        /// edited row back into m_LayerRuleSetting.m_XrefRuleLayerInfo.
        /// </summary>
        public void RuLayerGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Right clicks and header clicks (row index -1) do nothing.
                if (e.Button == MouseButtons.Right || e.RowIndex == -1)
                {
                    return;
                }

                // Columns 0, 7 and 9 cannot be edited here. Column 7 is still written by the color
                // case below.
                int columnIdx = e.ColumnIndex;
                if (columnIdx != 0
                    && columnIdx != 7
                    && columnIdx != 9)
                {
                    // The row is read before the change, so the toggle cases below flip the state
                    // the row had before this click.
                    LayerInfo layerInfo = m_LayerRuleSetting.Row2Layer(m_LayerRuleSetting.RuLayerGridView.Rows[e.RowIndex],
                        LayerRuleSettingInfo.Xreferenced);

                    switch (columnIdx)
                    {
                        case 1://开关
                            // For the on/off, freeze, lock and plot columns, the image is chosen
                            // from the old flag and Tag gets the negated flag. For example, IsOff
                            // true shows Images[2] and stores false in Tag.
                            if (layerInfo.IsOff)
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[2];
                            }
                            else
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[3];
                            }
                            m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Tag = !layerInfo.IsOff;
                            break;
                        case 2://冻结
                            if (layerInfo.IsFrozen)
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[4];
                            }
                            else
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[5];
                            }
                            m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Tag = !layerInfo.IsFrozen;
                            break;
                        case 3://锁定
                            if (layerInfo.IsLocked)
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[6];
                            }
                            else
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[7];
                            }
                            m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Tag = !layerInfo.IsLocked;
                            break;
                        case 4://颜色
                            // Color column: on OK, a 100x20 swatch filled with the chosen color
                            // becomes the cell value and the ARGB integer, as a string, becomes
                            // the Tag.
                            ZwSoft.ZwCAD.Windows.ColorDialog zwColorDialog = new ZwSoft.ZwCAD.Windows.ColorDialog();
                            if (zwColorDialog.ShowDialog() == DialogResult.OK)
                            {
                                ZwSoft.ZwCAD.Colors.Color color = zwColorDialog.Color;
                                Bitmap bitmap = new Bitmap(100, 20);
                                Graphics graph = Graphics.FromImage(bitmap);
                                SolidBrush sBrush = new SolidBrush(color.ColorValue);
                                graph.FillRectangle(sBrush, new Rectangle(0, 0, 100, 20));
                                
                                m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Value = bitmap;
                                m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Tag = color.ColorValue.ToArgb().ToString();

                                // Column 7 gets "Color_" plus the color index, e.g. "Color_1" for
                                // index 1.
                                m_LayerRuleSetting.RuLayerGridView[7, e.RowIndex].Value = "Color_"+color.ColorIndex.ToString();
                            }
                            break;
                        case 5://线型

                            DocumentCollection oDocMgr = Application.DocumentManager;
                            Document oDoc = oDocMgr.MdiActiveDocument;
                            // The linetype dialog opens only when there is an active document;
                            // otherwise the click changes nothing.
                            if (oDoc != null)
                            {
                                LinetypeDialog dlgLT = new LinetypeDialog();
                                if (dlgLT.ShowDialog() == DialogResult.OK)
                                {
                                    // The cell shows the name ToolFun.GetLineTypeName returns for
                                    // the chosen linetype, with null as the second argument.
                                    m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Value = ToolFun.GetLineTypeName(dlgLT.Linetype, null);
                                }
                            }
                            break;
                        case 6://线宽
                            LineWeightDialog lwgt = new LineWeightDialog();
                            if (lwgt.ShowDialog() == DialogResult.OK)
                            {
                                // The three By* values get text labels. Any other value is read as
                                // hundredths of a millimetre, so 30 becomes 0.3 and is shown as
                                // "0.3 mm".
                                int value = (int)lwgt.LineWeight;
                                switch (value)
                                {
                                    case (int)LineWeight.ByLineWeightDefault:
                                        m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Value = "默认";
                                        break;
                                    case (int)LineWeight.ByBlock:
                                        m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Value = "随块";
                                        break;
                                    case (int)LineWeight.ByLayer:
                                        m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Value = "随层";
                                        break;
                                    default:
                                        double weight = value / 100.0;
                                        m_LayerRuleSetting.RuLayerGridView[e.ColumnIndex, e.RowIndex].Value = weight.ToString() + " mm";
                                        break;
                                }

                            }
                            break;
                        case 8://打印
                            if (layerInfo.IsPlottable)
                            {
                                // Plot column: the image indices are the reverse of the other
                                // toggles, Images[9] when the row is currently plottable and
                                // Images[8] when it is not.
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[9];
                            }
                            else
                            {
                                m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Value = m_LayerRuleSetting.Images.Images[8];
                            }
                            m_LayerRuleSetting.RuLayerGridView[columnIdx, e.RowIndex].Tag = !layerInfo.IsPlottable;
                            break;
                    }

                    //更新数据源
                    layerInfo = m_LayerRuleSetting.Row2Layer(m_LayerRuleSetting.RuLayerGridView.Rows[e.RowIndex], LayerRuleSettingInfo.Xreferenced);
                    for (int i = 0; i < m_LayerRuleSetting.m_XrefRuleLayerInfo.Count; ++i)
                    {
                        if (layerInfo.strLayerName == m_LayerRuleSetting.m_XrefRuleLayerInfo[i].strLayerName)
                        {
                            m_LayerRuleSetting.m_XrefRuleLayerInfo[i] = layerInfo;
                        }
                    }
                    m_LayerRuleSetting.RuLayerGridView.Update();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs or the row conversion is shown as its message,
                // and the grid and list may be left partly updated.
                Application.ShowAlertDialog(ex.Message);
            }

        }

    }
}
