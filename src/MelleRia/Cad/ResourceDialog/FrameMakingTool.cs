/*
 * Frame-making tool window that only builds its controls; the buttons and fields are public so
 * other code can attach their handlers.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图框制作工具窗：各步骤与辅助按钮由插件挂接
    /// </summary>
    public partial class FrameMakingTool : Form
    {
        /// <summary>生成的图框存放目录（以反斜杠结尾）</summary>
        public static string m_TargetFolder = string.Empty;

        public FrameMakingTool()
        {
            InitializeComponent();
        }
    }
}
