/*
 * Declares the catalog dialog form; its only code here builds the controls on construction.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 批量生成图纸目录（列表、表格与按钮由 BatchCreateCatalogManage 填充和处理）
    /// </summary>
    public partial class BatchCreateCatalog : Form
    {
        public BatchCreateCatalog()
        {
            InitializeComponent();
        }
    }
}
