/*
 * Builds drawing-catalog rows from frame attributes for a chosen catalog type. Loading the form
 * fills the type list and selects the first entry. That selection fires FillGrid, which rebuilds
 * the columns from that type's configuration and fills one row per frame. OK then reads the
 * possibly edited grid back, in the same column order, into catalogInfos and records catalogType.
 * The button's own DialogResult closes the form after the handler runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图纸目录：按所选目录类型的列配置列出各图框的属性（可修改），确定后给出 catalogInfos 与 catalogType
    /// </summary>
    public partial class FrameList : Form
    {
        public List<List<CatalogAtt>> catalogInfos = new List<List<CatalogAtt>>();
        public string catalogType = string.Empty;
        private readonly List<List<FrameAtt>> m_FrameInfos;
        private List<CatalogColumn> m_Columns = new List<CatalogColumn>();

        public FrameList(List<List<FrameAtt>> frameInfos)
        {
            InitializeComponent();
            m_FrameInfos = frameInfos;
            // Every type change rebuilds the grid, which also replaces m_Columns so OK reads with
            // the matching layout.
            cbxCatalogType.SelectedIndexChanged += (sender, e) => FillGrid();
            btn_Ok.Click += btn_Ok_Click;
        }

        private void FrameList_Load(object sender, EventArgs e)
        {
            foreach (DWGCatalogConfig config in CatalogConfigMananger.GetInstance().m_DwgCatalogConfig)
                cbxCatalogType.Items.Add(config.Type);
            // Selecting index 0 raises SelectedIndexChanged, which fills the grid for the first
            // time. With no configurations, the grid stays empty.
            if (cbxCatalogType.Items.Count > 0) cbxCatalogType.SelectedIndex = 0;
        }

        /// <summary>
        /// 每个图框一行；列的值为标签含列名的属性值依次相连（有子列的按子列名取）
        /// </summary>
        private void FillGrid()
        {
            // Rows are cleared before columns, so the old rows never have to match the new
            // columns.
            dgvFrames.Rows.Clear();
            dgvFrames.Columns.Clear();
            DWGCatalogConfig config = CatalogConfigMananger.GetInstance().GetConfigByType(cbxCatalogType.Text);
            // An unknown type gives an empty layout, which leaves the grid without columns.
            m_Columns = config == null ? new List<CatalogColumn>() : config.colInfos;
            // Lookup keys, one for each grid column and in the same order. Child columns use the
            // child name only.
            List<string> keys = new List<string>();
            foreach (CatalogColumn col in m_Columns)
            {
                if (col.IsHasChild)
                    foreach (CatalogColumn sub in col.SubCatalogColumnLst)
                    {
                        dgvFrames.Columns.Add(col.Name + "_" + sub.Name, col.Name + "_" + sub.Name);
                        keys.Add(sub.Name);
                    }
                else
                {
                    dgvFrames.Columns.Add(col.Name, col.Name);
                    keys.Add(col.Name);
                }
            }
            // With no columns, no rows are added.
            if (keys.Count == 0) return;
            foreach (List<FrameAtt> atts in m_FrameInfos)
            {
                object[] values = new object[keys.Count];
                for (int i = 0; i < keys.Count; i++)
                {
                    string value = string.Empty;
                    // Matching is by substring, and every match is appended in attribute order.
                    // For example, key "No" with tags "DrawingNo"="A1" and "SubNo"="-03" gives
                    // "A1-03". No match gives an empty cell.
                    foreach (FrameAtt att in atts)
                        if (att.Tag.Contains(keys[i])) value += att.Value;
                    values[i] = value;
                }
                dgvFrames.Rows.Add(values);
            }
        }

        private void btn_Ok_Click(object sender, EventArgs e)
        {
            // The type comes from the combo box text, which is the type the grid was last built
            // for.
            catalogType = cbxCatalogType.Text;
            catalogInfos.Clear();
            dgvFrames.EndEdit();
            foreach (DataGridViewRow row in dgvFrames.Rows)
            {
                List<CatalogAtt> atts = new List<CatalogAtt>();
                // Starts at 0 because this grid has no selection column, and every row is
                // exported.
                int index = 0;
                foreach (CatalogColumn col in m_Columns)
                {
                    CatalogAtt att = NewAtt(col, string.Empty);
                    if (col.IsHasChild)
                    {
                        att.IsHasChild = true;
                        foreach (CatalogColumn sub in col.SubCatalogColumnLst)
                            att.subCatalogAttLst.Add(NewAtt(sub, Convert.ToString(row.Cells[index++].Value)));
                    }
                    else att.Value = Convert.ToString(row.Cells[index++].Value);
                    atts.Add(att);
                }
                catalogInfos.Add(atts);
            }
        }

        private static CatalogAtt NewAtt(CatalogColumn col, string value)
        {
            CatalogAtt att = new CatalogAtt();
            att.Tag = col.Name;
            att.Value = value;
            att.Width = col.Width;
            att.Align = col.Align;
            att.FirstLineCount = col.FirstLineCount;
            return att;
        }
    }
}
