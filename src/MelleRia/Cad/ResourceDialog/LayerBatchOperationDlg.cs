/*
 * Hosts a layer grid built by LayerGridRows and converts between layers and rows through it. The
 * image list must exist before any row is filled, because Fill takes its state icons from it.
 */
using System;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 参照图层批量修改：按名称查找（“all” 列出全部）、在表格中修改、写回图纸。按钮与查找框的处理由调用方挂接
    /// </summary>
    public partial class LayerBatchOperationDlg : Form
    {
        public ImageList Images;

        public LayerBatchOperationDlg()
        {
            InitializeComponent();
            Images = LayerGridRows.CreateImages();
            LayerGridRows.AddColumns(bt_dataGridView);
            // Layer names cannot be edited here, although LayerGridRows creates that column as
            // editable.
            bt_dataGridView.Columns[0].ReadOnly = true;
        }

        public void Layer2RowRuLayer(LayerInfo layer, ref DataGridViewRow row)
        {
            row.CreateCells(bt_dataGridView);
            LayerGridRows.Fill(row, layer, Images);
        }

        public LayerInfo Row2Layer(DataGridViewRow row)
        {
            return LayerGridRows.ToLayer(row);
        }

        /// <summary>
        /// 打开时列出全部参照图层
        /// </summary>
        private void LayerBatchOperationDlg_Shown(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged, so a search handler that the caller attached before
            // showing the dialog runs with the all-layers query.
            bt_textSearch.Text = "all";
        }
    }
}
