/*
 * Bare name-entry dialog; callers set the caption and read textBox1 after OK.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 输入一个名称（调用方设置标题，读取 textBox1）
    /// </summary>
    public partial class UserImport : Form
    {
        public UserImport()
        {
            InitializeComponent();
        }
    }
}
