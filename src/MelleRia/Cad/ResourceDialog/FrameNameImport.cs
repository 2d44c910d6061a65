/*
 * Asks for a frame template name and shows the fixed type_direction_size_ prefix above the text
 * box.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 输入图框模板名称；模板文件名为 类型_方向_幅面_名称.dwg
    /// </summary>
    public partial class FrameNameImport : Form
    {
        public FrameNameImport(string frameType, string direction, string size)
        {
            InitializeComponent();
            // For example, type T, direction H and size A3 show "T_H_A3_".
            lb_Prefix.Text = frameType + "_" + direction + "_" + size + "_";
        }
    }
}
