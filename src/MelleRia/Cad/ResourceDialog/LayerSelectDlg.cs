/*
 * Lists layer names in a checked list box, all checked at first, and returns the names that are
 * still checked.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 勾选图层（默认全部勾选）
    /// </summary>
    public partial class LayerSelectDlg : Form
    {
        public LayerSelectDlg(List<string> layerNames)
        {
            InitializeComponent();
            foreach (string name in layerNames) clbLayers.Items.Add(name, true);
        }

        public List<string> GetSelLayerNames()
        {
            List<string> names = new List<string>();
            // The names come back in list order, as strings.
            foreach (object item in clbLayers.CheckedItems) names.Add(item.ToString());
            return names;
        }
    }
}
