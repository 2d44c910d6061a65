/*
 * Shows one row per layer property, with the current and standard values side by side, and colours
 * a row red when its two display strings differ. Values are turned into display text before the
 * comparison, so the test is on what the user sees.
 */
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 冲突图层与标准图层逐项对照
    /// </summary>
    public partial class LayerCompare : Form
    {
        public LayerCompare(LayerInfo curLayer, LayerInfo standardLayer)
        {
            InitializeComponent();
            AddRow("图层名", curLayer.strLayerName, standardLayer.strLayerName);
            AddRow("开", OnOff(curLayer.IsOff), OnOff(standardLayer.IsOff));
            AddRow("冻结", YesNo(curLayer.IsFrozen), YesNo(standardLayer.IsFrozen));
            AddRow("锁定", YesNo(curLayer.IsLocked), YesNo(standardLayer.IsLocked));
            AddRow("颜色", LayerMatchDlg.ColorName(curLayer.color), LayerMatchDlg.ColorName(standardLayer.color));
            AddRow("线型", curLayer.strLinetypeName, standardLayer.strLinetypeName);
            // Both sides go through LineWeightText, so "0.25" and "LineWeight025" both read "0.25
            // mm" and the row is not marked.
            AddRow("线宽", LayerGridRows.LineWeightText(curLayer.strLineWeight), LayerGridRows.LineWeightText(standardLayer.strLineWeight));
            AddRow("打印", YesNo(curLayer.IsPlottable), YesNo(standardLayer.IsPlottable));
            AddRow("打印样式", curLayer.strPlotStyleName, standardLayer.strPlotStyleName);
            AddRow("说明", curLayer.strDescription, standardLayer.strDescription);
        }

        private void AddRow(string name, string current, string standard)
        {
            int index = dgvCompare.Rows.Add(name, current, standard);
            // This is an ordinal string comparison: null and an empty string count as different,
            // while two nulls count as equal.
            if (current != standard) dgvCompare.Rows[index].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
        }

        private static string OnOff(bool isOff)
        {
            return isOff ? "关" : "开";
        }

        private static string YesNo(bool value)
        {
            return value ? "是" : "否";
        }
    }
}
