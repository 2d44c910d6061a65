/*
 * Fixed progress dialog whose label, progress bar and two timers are public for outside control.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 一键提交的进度窗口（计时器与进度由 OneKeySubmitDrawingManage 处理）
    /// </summary>
    public partial class OneKeySubmitDrawing : Form
    {
        public OneKeySubmitDrawing()
        {
            InitializeComponent();
        }
    }
}
