/*
 * Puts the given rule names into the list box, preselects the first one when the list is not
 * empty, and returns the chosen name, or an empty string when nothing is selected.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 从引用图层规则名中选一个（默认第一个）
    /// </summary>
    public partial class XrefLayerRuleSelect : Form
    {
        public XrefLayerRuleSelect(List<string> ruleNames)
        {
            InitializeComponent();
            foreach (string name in ruleNames) lbRules.Items.Add(name);
            if (lbRules.Items.Count > 0) lbRules.SelectedIndex = 0;
        }

        public string GetSelRule()
        {
            return lbRules.SelectedItem == null ? string.Empty : lbRules.SelectedItem.ToString();
        }
    }
}
