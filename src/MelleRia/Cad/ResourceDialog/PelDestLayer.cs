/*
 * Lists the given layers as read-only grid rows built by LayerGridRows with one shared image list,
 * and maps a row back to a LayerInfo.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 从给定图层中选择目标图层（可多选）；确定按钮的处理由调用方挂接
    /// </summary>
    public partial class PelDestLayer : Form
    {
        private readonly ImageList m_Images = LayerGridRows.CreateImages();

        public PelDestLayer(List<LayerInfo> layers)
        {
            InitializeComponent();
            LayerGridRows.AddColumns(DestLayerGridView);
            DestLayerGridView.ReadOnly = true;
            foreach (LayerInfo layer in layers)
                DestLayerGridView.Rows.Add(LayerGridRows.NewRow(DestLayerGridView, layer, m_Images));
        }

        public LayerInfo Row2Layer(DataGridViewRow row)
        {
            // LayerGridRows handles both directions, so the row layout and its decoding stay
            // matched.
            return LayerGridRows.ToLayer(row);
        }
    }
}
