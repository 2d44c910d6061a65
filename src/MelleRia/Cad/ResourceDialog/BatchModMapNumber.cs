/*
 * Declares the drawing-number edit dialog; the designer half creates its public lists and buttons.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图号批量修改（列表与按钮由 BatchModifyManage 填充和处理）
    /// </summary>
    public partial class BatchModMapNumber : Form
    {
        public BatchModMapNumber()
        {
            InitializeComponent();
        }
    }
}
