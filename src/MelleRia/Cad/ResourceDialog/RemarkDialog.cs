/*
 * Collects a multiline remark; OK or Enter closes with DialogResult.OK before the caller reads it.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 上传图纸的备注：调用方读取 textBoxRemark
    /// </summary>
    public partial class RemarkDialog : Form
    {
        public RemarkDialog()
        {
            InitializeComponent();
        }
    }
}
