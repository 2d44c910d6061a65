/*
 * Only builds the controls; no list filling or button Click handlers are attached inside this
 * form.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图纸缺失字体的替换：文字样式列表与新旧字体（列表与按钮由 CheckReplaceFonts 填充和处理）
    /// </summary>
    public partial class ReplaceFont : Form
    {
        public ReplaceFont()
        {
            InitializeComponent();
        }
    }
}
