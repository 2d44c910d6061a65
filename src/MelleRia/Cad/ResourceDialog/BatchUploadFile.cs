/*
 * Builds the upload dialog's layout; its public list, progress bar, buttons and timers are driven
 * by outside code.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 批量上传图纸（列表、进度与启停由 BatchUploadFileManage 处理）
    /// </summary>
    public partial class BatchUploadFile : Form
    {
        public BatchUploadFile()
        {
            InitializeComponent();
        }
    }
}
