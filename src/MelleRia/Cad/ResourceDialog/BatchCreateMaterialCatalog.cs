/*
 * Declares the material-table dialog, whose controls the designer half builds.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 生成材料表（尺寸、比例与表格由 BatchCreateMaterialCatalogManage 填充和处理）
    /// </summary>
    public partial class BatchCreateMaterialCatalog : Form
    {
        public BatchCreateMaterialCatalog()
        {
            // Controls stay null until this runs.
            InitializeComponent();
        }
    }
}
