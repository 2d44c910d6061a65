/*
 * Collects a discipline and a rule name for a new layer rule. The combo box is filled with the
 * given majors' names, with the caller's one preselected, and the two properties read back the
 * user's choice.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 添加图层规则：选择专业、输入规则名；确定按钮的处理由调用方挂接
    /// </summary>
    public partial class AddLayerRule : Form
    {
        public AddLayerRule(List<LayerMajorInfo> majors, string selectedMajor)
        {
            InitializeComponent();
            foreach (LayerMajorInfo major in majors) cbMajor.Items.Add(major.Major);
            cbMajor.SelectedItem = selectedMajor;
        }

        public string MajorName
        {
            get { return cbMajor.Text; }
        }

        public string RuleName
        {
            // The name is trimmed, so input made only of spaces comes back empty.
            get { return tbRuleName.Text.Trim(); }
        }
    }
}
