/*
 * Only builds the controls; no list filling or handlers for browse, save, replace or exit are
 * attached here.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图纸缺失线型形文件的替换（列表与按钮由 CheckReplaceLineTypes 填充和处理）
    /// </summary>
    public partial class ReplaceLineType : Form
    {
        public ReplaceLineType()
        {
            InitializeComponent();
        }
    }
}
