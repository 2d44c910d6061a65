/*
 * Dialog form whose constructor only builds its designer-laid-out controls; it holds no logic of
 * its own.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 打印描述：调用方读取 tbxPlotDes
    /// </summary>
    public partial class PlotDescribe : Form
    {
        public PlotDescribe()
        {
            InitializeComponent();
        }
    }
}
