/*
 * Fills the rule dialog's filter combos and turns grid rows into string lists. The host and xref
 * combos share the subject list and the rule combo takes the rule list, each after a blank first
 * entry; the type combo gets two fixed entries, with the first selected.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图层提资/引用规则管理：按图档专业、外参专业、规则名过滤规则列表（类型、图档专业、外参专业、规则名称四列）。
    /// 各按钮的处理由调用方挂接
    /// </summary>
    public partial class LayerXrefManagerDlg : Form
    {
        public LayerXrefManagerDlg(List<string> subjectItems, List<string> ruleItems)
        {
            InitializeComponent();
            HostCb.Items.Add(string.Empty);
            XrefCb.Items.Add(string.Empty);
            XrefRuleCb.Items.Add(string.Empty);
            foreach (string subject in subjectItems)
            {
                HostCb.Items.Add(subject);
                XrefCb.Items.Add(subject);
            }
            foreach (string rule in ruleItems) XrefRuleCb.Items.Add(rule);
            TypeCb.Items.AddRange(new object[] { "引用", "提资" });
            TypeCb.SelectedIndex = 0;
        }

        /// <summary>
        /// 把一行的四列文字依次加入 layer
        /// </summary>
        public void Row2Layer(DataGridViewRow row, ref List<string> layer)
        {
            // A null cell value becomes an empty string, so the list always grows by exactly the
            // row's cell count.
            foreach (DataGridViewCell cell in row.Cells) layer.Add(System.Convert.ToString(cell.Value));
        }
    }
}
