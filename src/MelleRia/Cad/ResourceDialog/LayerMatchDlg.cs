/*
 * Displays the result of comparing the drawing's layers with the standard layers: one read-only
 * row per layer, in the order normal, extra, missing, conflicting. The caller passes in its four
 * comparison lists. AddRow stores the category, the layer and, for conflicts, the standard layer
 * on each row, so later handlers can act on the row without reparsing its text. Colors are shown
 * as index names built by ColorName.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using ZwColor = ZwSoft.ZwCAD.Colors.Color;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图层匹配：按专业、规则比较当前图纸图层与标准图层。每行 Cells[0].Tag 为类别，row.Tag 为图层
    /// （缺失行为标准图层），冲突行的 HeaderCell.Tag 为对应的标准图层；第 11 列“合并”，第 12 列处理方式
    /// </summary>
    public partial class LayerMatchDlg : Form
    {
        public LayerMatchDlg()
        {
            InitializeComponent();
            // There are 13 headers, and AddRow must pass its cell values in this same order; index
            // 11 is merge and index 12 is the action.
            string[] headers = { "状态", "图层名", "开", "冻结", "锁定", "颜色", "线型", "线宽", "打印", "打印样式", "说明", "合并", "处理" };
            foreach (string header in headers)
                listLayerGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable });
        }

        public void UpdateGridView(List<LayerInfo> normalLayers, List<LayerInfo> extraLayers, List<LayerInfo> absentLayers, Dictionary<LayerInfo, LayerInfo> difLayers)
        {
            listLayerGridView.Rows.Clear();
            // Any of the lists may be null, and a null list adds no rows.
            if (normalLayers != null)
                foreach (LayerInfo layer in normalLayers) AddRow(layer, null, LayerInfoCategory.Normal, "一致", "--", "一致");
            if (extraLayers != null)
                foreach (LayerInfo layer in extraLayers) AddRow(layer, null, LayerInfoCategory.Extra, "额外", "合并", "删除");
            if (absentLayers != null)
                foreach (LayerInfo layer in absentLayers) AddRow(layer, null, LayerInfoCategory.Lack, "缺失", "--", "添加");
            // For conflicts, the key is the layer that is shown and the value is the standard
            // layer it differs from.
            if (difLayers != null)
                foreach (KeyValuePair<LayerInfo, LayerInfo> pair in difLayers) AddRow(pair.Key, pair.Value, LayerInfoCategory.Conflict, "冲突", "--", "修改");
        }

        private void AddRow(LayerInfo layer, LayerInfo standard, LayerInfoCategory category, string state, string merge, string action)
        {
            DataGridViewRow row = new DataGridViewRow();
            // CreateCells fills the cells positionally, so adding or reordering a value shifts
            // every later column.
            row.CreateCells(listLayerGridView, state, layer.strLayerName,
                layer.IsOff ? "关" : "开", layer.IsFrozen ? "冻结" : "解冻", layer.IsLocked ? "锁定" : "解锁",
                ColorName(layer.color), layer.strLinetypeName, LayerGridRows.LineWeightText(layer.strLineWeight),
                layer.IsPlottable ? "打印" : "不打印", layer.strPlotStyleName, layer.strDescription, merge, action);
            row.Cells[0].Tag = category;
            row.Tag = layer;
            // Stays null on every row that is not a conflict.
            row.HeaderCell.Tag = standard;
            listLayerGridView.Rows.Add(row);
        }

        internal static string ColorName(string argbText)
        {
            int argb;
            // Text that does not parse as an integer is shown unchanged; for example, "abc" is
            // returned as "abc".
            if (!int.TryParse(argbText, out argb)) return argbText;
            // The integer is treated as ARGB, converted to a System.Drawing color and then to a
            // CAD color, and that color's index is appended to the name.
            return "Color_" + ZwColor.FromColor(System.Drawing.Color.FromArgb(argb)).ColorIndex;
        }
    }
}
