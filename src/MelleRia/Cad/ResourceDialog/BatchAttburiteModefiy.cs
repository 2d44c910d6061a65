/*
 * A form whose constructor only builds the designer controls; filling the lists and handling the
 * timer and buttons happen outside it.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图框属性批量修改：图纸列表、所选图纸的图框（勾选参与修改）、进度与启动/暂停（由 BatchAttburiteModefiyManage 填充和处理）
    /// </summary>
    public partial class BatchAttburiteModefiy : Form
    {
        public BatchAttburiteModefiy()
        {
            InitializeComponent();
        }
    }
}
