/*
 * Shows two attribute-name lists side by side, one row per index, and colours red every row whose
 * two names differ.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图框配置的属性与图框块中的属性逐行对照（两表等长，缺的一侧为空，标红）
    /// </summary>
    public partial class AttributeContrastDlg : Form
    {
        public AttributeContrastDlg(List<string> configAtts, List<string> blockAtts)
        {
            InitializeComponent();
            // Rows stop at the shorter list's length, so extra names in the longer list are not
            // shown.
            for (int i = 0; i < configAtts.Count && i < blockAtts.Count; i++)
            {
                int index = dgvContrast.Rows.Add(configAtts[i], blockAtts[i]);
                // The strings are compared by value, so a null on one side and an empty string on
                // the other still count as different.
                if (configAtts[i] != blockAtts[i]) dgvContrast.Rows[index].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
            }
        }
    }
}
