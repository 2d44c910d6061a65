/*
 * Shows the given names in a list box, preselects the first when there is one, and returns the
 * selected item as a string.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 选择单体
    /// </summary>
    public partial class dlg_MonomerSel : Form
    {
        public dlg_MonomerSel(List<string> monomerNames)
        {
            InitializeComponent();
            foreach (string name in monomerNames)
                lb_Monomers.Items.Add(name);
            if (lb_Monomers.Items.Count > 0)
                lb_Monomers.SelectedIndex = 0;
        }

        public string GetMonomerName()
        {
            // Gives null, not an empty string, when nothing is selected.
            return lb_Monomers.SelectedItem as string;
        }
    }
}
