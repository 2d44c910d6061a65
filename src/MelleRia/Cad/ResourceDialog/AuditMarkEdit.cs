/*
 * A user control whose constructor only builds its designer-made controls; it holds no logic of
 * its own.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 校审标志编辑面板（放在面板集中；列表、计时器与按钮由 PrjExploreHelper 填充和处理）
    /// </summary>
    public partial class AuditMarkEdit : UserControl
    {
        public AuditMarkEdit()
        {
            InitializeComponent();
        }
    }
}
