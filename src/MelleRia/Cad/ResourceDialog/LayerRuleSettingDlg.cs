/*
 * Lets the user pick one of the referenced major's standard rules and edit its layers in a grid.
 * The caller fills m_XrefedStdRuleInfos and the combo items. Choosing an item copies the matching
 * rule's layers into m_XrefRuleLayerInfo and redraws the grid. Neither UpdataGridView nor
 * Row2Layer reads its type argument.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 规则表格所显示的图层
    /// </summary>
    public enum LayerRuleSettingInfo
    {
        /// <summary>被引用专业的引用规则图层</summary>
        Xreferenced
    }

    /// <summary>
    /// 引用图层规则设置：选择被引用专业的标准规则作为起点，表格中编辑规则的图层（m_XrefRuleLayerInfo）
    /// </summary>
    public partial class LayerRuleSettingDlg : Form
    {
        public ImageList Images;
        /// <summary>被引用专业的标准图层规则</summary>
        public List<LayerRuleInfo> m_XrefedStdRuleInfos;
        /// <summary>正在编辑的引用规则图层</summary>
        public List<LayerInfo> m_XrefRuleLayerInfo;

        public LayerRuleSettingDlg()
        {
            InitializeComponent();
            Images = LayerGridRows.CreateImages();
            LayerGridRows.AddColumns(RuLayerGridView);
            // The first column cannot be edited in this grid, unlike in the layer manager grid.
            RuLayerGridView.Columns[0].ReadOnly = true;
        }

        public void UpdataGridView(List<LayerInfo> layers, LayerRuleSettingInfo type)
        {
            RuLayerGridView.Rows.Clear();
            // A null list leaves the grid empty.
            if (layers == null) return;
            foreach (LayerInfo layer in layers)
                RuLayerGridView.Rows.Add(LayerGridRows.NewRow(RuLayerGridView, layer, Images));
        }

        public LayerInfo Row2Layer(DataGridViewRow row, LayerRuleSettingInfo type)
        {
            return LayerGridRows.ToLayer(row);
        }

        /// <summary>
        /// 选中的标准规则的图层成为引用规则的图层
        /// </summary>
        private void cbo_majorLayerRule_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_XrefedStdRuleInfos == null || cbo_majorLayerRule.SelectedIndex < 0) return;
            // Matches by the combo's text, and takes the first rule when names repeat.
            LayerRuleInfo rule = m_XrefedStdRuleInfos.Find(x => x.RuleName == cbo_majorLayerRule.Text);
            if (rule == null) return;
            // Using a new list means that adding or removing layers here leaves rule.listLayerInfo
            // untouched.
            m_XrefRuleLayerInfo = new List<LayerInfo>(rule.listLayerInfo);
            UpdataGridView(m_XrefRuleLayerInfo, LayerRuleSettingInfo.Xreferenced);
        }
    }
}
